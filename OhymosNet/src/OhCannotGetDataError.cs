/*
 * Exception holding one or two message parts. The base message joins them with a newline, and
 * what() builds the same text with a caller-given prefix before each part.
 */
using System;

namespace OhymosNet
{
  /// <summary>
  /// This class represents an exception thrown while OhymosNet does get some data.
  /// </summary>
  [Serializable]
  public class OhCannotGetDataError: Exception {
	 protected internal String _errorMessage;
    private String _errorMessage1;
    private String _errorMessage2;

    public OhCannotGetDataError(String aErrorMessage1): base(aErrorMessage1) {
        _errorMessage1 = aErrorMessage1;
    }
	 public OhCannotGetDataError(String aErrorMessage1,String aErrorMessage2)
	 :base(aErrorMessage1 + Environment.NewLine + aErrorMessage2 )
	 {
	   _errorMessage1=aErrorMessage1;
	   _errorMessage2=aErrorMessage2;
	 }

	 public override String Message {
      get {
        return base.Message;
      }
	 }

	 /// <summary>
	 /// Example: parts "a" and "b" with prefix "&gt; " give "&gt; a", a newline, then "&gt; b". The
	 /// result is also stored in _errorMessage. The second part is left out when it is null.
	 /// </summary>
	 public String what(String aPrefix) {
      try{
        if(_errorMessage2 == null) {
          _errorMessage = aPrefix + _errorMessage1;
        } else {
          _errorMessage = aPrefix + _errorMessage1 + Environment.NewLine + aPrefix + _errorMessage2;
        }
        throw new System.ArgumentException();
      } catch (System.ArgumentException e){
        System.Console.WriteLine(e.StackTrace);
      }
      return _errorMessage;
	 }

  }
}
