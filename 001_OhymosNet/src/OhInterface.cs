using System;
using System.IO;

namespace OhymosNet
{
  /// <summary>
  ///This is an interface class between users and Ohymos-Net.
  ///This class allows users to get replies for prompt or model changing.
  ///Member functions are defined as static.
  ///</summary>
  public class OhInterface
  {

    /// <summary>
    /// Get a reply from user. 
    /// The first parameter is shown as a message for users and the second one is the default value for the return.
    /// If the UseWinP flag is on, <code>aDefaultReply</code> is returned.
    /// </summary>
    /// <param name="aMessage">a message for users</param>
    /// <param name="aDefaultReply">a query string of model file name</param>
    /// <returns></returns>
    public static string getReply(string aMessage, string aDefaultReply)
    {
      string result=null;
      if(OhOption.Default.UseWinP) {
        return aDefaultReply;
      } else {
        Console.Out.WriteLine(aMessage);
        Console.Out.Write(">");
        StreamReader stdin = new StreamReader(
          Console.OpenStandardInput(), System.Text.Encoding.Default);
        try {
          result=stdin.ReadLine();
          Console.WriteLine();
        } catch (System.IO.IOException e){
          throw new OhError("Quit.");
        }
      }
      // At end of input ReadLine returns null, and result.Equals then throws
      // NullReferenceException rather than OhError.
      if(result.Equals("^C")) throw new OhError("Quit.");
      return result;
    }


    /// <summary>
    /// Pause...
    /// If the UseWinP flag is on, this method returns without waiting.
    /// </summary>
    public static void pause(string aMessage) {
      if(OhOption.Default.UseWinP) {
        return;
      } else {
        Console.Out.WriteLine(aMessage);
        Console.Out.WriteLine("Hit return key: ");
        StreamReader stdin =new StreamReader(
          Console.OpenStandardInput(), System.Text.Encoding.Default);
        try {
          string s = stdin.ReadLine();
        } catch (System.IO.IOException e){
          throw new OhError("Quit.");
        }
      }
    }

  }
}
