/*
 * Output file port for int data: it sets its class name and reports "int" as DataType, and leaves
 * all writing to OhOutputFile.
 */
namespace OhymosNet{
    /// <summary>
    /// OhOutputFileInt
    /// 
    /// Class corresponding to "output int file" (OhymosIII)
    /// </summary>
    
    public class OhOutputFileInt:OhOutputFile{
	/* data */

	/* methods */
	public OhOutputFileInt()
	{
	    _className = "OhOutputFileInt";
	}

	public OhOutputFileInt(string aFileName, int aLineLength):
	    base(aFileName, aLineLength)
	{
	    _className = "OhOutputFileInt";
	}
	

	/// <summary>
	/// The one-argument form passes 128 directly, which is the same line length that a requested
	/// length of 0 yields.
	/// </summary>
	public OhOutputFileInt(string aFileName):
	    base(aFileName, 128)
	{
	    _className = "OhOutputFileInt";
	}
	
	public override string DataType
	{
	    get
	    {
		return "int";
	    }
	}
	
	
	public override string basicInfo(){
	    return "classname: " + _className
		+ OhObject.NEWLINE
		+ "not an abstact class" 
		+ OhObject.NEWLINE
		+ "datatype it records: " + DataType;
	}
    }
}
