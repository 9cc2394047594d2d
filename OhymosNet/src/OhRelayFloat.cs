using System;

namespace OhymosNet
{
  public class OhRelayFloat : OhRelayPort
  {
    #region value

    /// <summary>
    /// Adds nothing beyond the base initialisation.
    /// </summary>
    public override void init(string aPortName, int aPortNum)
		{
		  base.init(aPortName, aPortNum);
		}

    /// <summary>
    /// Constructor is defined without any argument.
    /// Use <code>init()</code> method after using this constructor to initialize instance.
    /// </summary>
    public OhRelayFloat() 
    {
      _className = "OhRelayFloat";
    }

    /// <summary>
    /// Constructor is defined with two arguments. The first argument means a port name subject to be called. 
    /// And the second one is the port number.
    /// </summary>
    public OhRelayFloat(string aPortName,int aPortNum)
      :base(aPortName,aPortNum)
	 {
	   _className = "OhRelayFloat";
	 }

    #endregion value

    #region abstract

    /// <summary>
    /// The type name this relay port reports for its data.
    /// </summary>
    public override String DataType
    {
      get
	      {
	        return "float";
	      }
    }
    #endregion abstract
  }
}
