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
        // Every prompt reads from the one shared Console.In, so no line read ahead is lost.
        TextReader stdin = Console.In;
        try {
          result=stdin.ReadLine();
          Console.WriteLine();
        } catch (System.IO.IOException e){
          throw new OhError("Quit.");
        }
      }
      // End of input quits like "^C".
      if(result == null || result.Equals("^C")) throw new OhError("Quit.");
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
        TextReader stdin = Console.In;
        try {
          stdin.ReadLine();
        } catch (System.IO.IOException e){
          throw new OhError("Quit.");
        }
      }
    }

  }
}
