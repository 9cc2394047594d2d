namespace OhymosNet
{
  /// <summary>
  /// This is OhymosNet option class.
  /// This class can handle 'send_win_p', 'time_control'
  /// option slots in Oh class in terms of Common Lisp.
  /// If you want to use functions concerning flags, use this class.
  ///</summary>
  public class OhOption 
  {
    #region declaration

    /// <summary>
    /// send_win_p flag.
    /// if this flag is on, the function in the interface class 
    /// which asks users the value of nuymerical variables or
    /// wait input from user returns without doing anything.
    /// </summary>
    protected internal bool _useWinP=false;

    /// <summary>
    /// time_control flag.
    /// Ignored in this Ohymos-Net/CS, because 
    /// this flag is not useful anymore. 
    /// </summary>
    protected internal TimeControl _tc= TimeControl.GO_BEYOND_TERMINAL_TIME;

    #endregion declaration

    #region initialization

    // Make constructor protected, all access via Default property.
    protected internal OhOption()
    {
    }
    #endregion initialization

    #region value

    /// <summary>
    /// Simple Singleton.
    /// </summary>
    public static OhOption Default {
	   get
	   {
	     // Lazy singleton without locking, like OhAssembly.Default.
	     if ( instance == null ) {
	       instance = new OhOption();
	     }
	     return instance;
	   }
    }  

    /// <summary>
    /// return the value of _useWinP
	 /// </summary>
    public virtual bool UseWinP{
	   get
	   {
	     return _useWinP;
	   } 
	   set
	   {
	     _useWinP=value;
	   }
    }

    /// <summary>
    /// return the value of _tc
    /// </summary>
    public virtual TimeControl TimeControlOption{
	   get
	   {
	     return _tc;
	   } 
	   set
	   {
	     _tc=value;
	   }
    }
    #endregion value
    
    #region declaration

	 private static OhOption instance = null;
    #endregion declaration
  }
}
