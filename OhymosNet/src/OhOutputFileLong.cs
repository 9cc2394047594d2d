/*
 * Output file port for long data: it sets its class name and reports "long" as DataType, and
 * leaves all writing to OhOutputFile.
 */
namespace OhymosNet{
    /// <summary>
    /// OhOutputFileLong
    /// 
    /// Class corresponding to "output long file" (OhymosIII)
    /// </summary>
    
    public class OhOutputFileLong:OhOutputFile{
	/* data */

	/* methods */
	public OhOutputFileLong()
	{
	    _className = "OhOutputFileLong";
	}

	public OhOutputFileLong(string aFileName, int aLineLength):
	    base(aFileName, aLineLength)
	{
	    _className = "OhOutputFileLong";
	}
	

	/// <summary>
	/// The one-argument form passes 128 directly, which is the same line length that a requested
	/// length of 0 yields.
	/// </summary>
	public OhOutputFileLong(string aFileName):
	    base(aFileName, 128)
	{
	    _className = "OhOutputFileLong";
	}
	
	public override string DataType
	{
	    get
	    {
		return "long";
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
