/*
 * Writes data packs from a sender into a text file named by the port's object name. A constructor
 * or init fixes the line length once. Each outputData call fetches the stocked packs; if the
 * newest is later than _lastDataTime, it appends every pack newer than that time, advances
 * _lastDataTime and asks the port to reduce its stock. The first call that writes also recreates
 * the file with a header that describes the sender, so _sender must be set before output starts.
 * Subclasses only name the data type.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

namespace OhymosNet{
    /// <summary>
    /// OhOutputFile
    /// 
    /// Abstract class corresponding to "output file" (OhymosIII)
    /// </summary>
    
    public abstract class OhOutputFile:OhOutputPort{
	/* data */
	protected internal int _lineLength;
	/// <summary>
	/// Time of the last pack written. It starts as OhTimePoint.OhTimePointMin and later holds the
	/// written pack's own DataTime object. outputData compares against it to skip packs already in
	/// the file.
	/// </summary>
	protected internal IOhTimePointImmutable _lastDataTime;
	protected internal string _commentString;
	

	/* methods */
	public override void init(string aFileName, int aLineLength){
	    // Negative lengths are rejected and 0 means the default of 128, so an argument of 0 stores
	    // 128 and 40 stores 40.
	    if(aLineLength < 0){
		throw new ArgumentException("Invalid value" + "<p/>"
					    + " of aLineLength " + aLineLength 
					    + OhObject.NEWLINE 
					    + oPrintString(" > ")
		                           );
	    }
	    else if(aLineLength == 0)
	    {
		aLineLength = 128;
	    }
	    // The port number passed on is always 0; only the file name comes from the caller.
	    base.init(aFileName,0);
	    // Every constructor sets _lineLength to -1, so a positive value means init already ran and
	    // a second call fails.
	    if(_lineLength > 0){
		throw new OhError("'_lineLength' has been already set.",
				  oPrintString(" > ")
				 );
	    }
	    else{
		_lineLength = aLineLength;
	    }
	}

	public virtual void init(string aFileName){
	    base.init(aFileName, 0);
	    if(_lineLength > 0){
		throw new OhError("'_lineLength' has been already set.",
				  oPrintString(" > ")
				 );
	    }
	    else{
		_lineLength = 128;
	    }
	}
	
	public OhOutputFile()
	{
	    _lineLength     = -1;
	    _className      = "OhOutputFile";
	    _commentString  = null;
	    _lastDataTime   = OhTimePoint.OhTimePointMin;
	}
	

	public OhOutputFile(string aFileName, int aLineLength)
	{
	    _lineLength     = -1;
	    _className      = "OhOutputFile";
	    _commentString  = null;
	    _lastDataTime   = OhTimePoint.OhTimePointMin;
	    init(aFileName, aLineLength);
	}
	

	public OhOutputFile(string aFileName)
	{
	    _lineLength     = -1;
	    _className      = "OhOutputFile";
	    _commentString  = null;
	    _lastDataTime   = OhTimePoint.OhTimePointMin;
	    init(aFileName);
	}
	
	public virtual int LineLength
	{
	    get
	    {
		return _lineLength;
	    }
	}
	
	
	public virtual IOhTimePointImmutable LastDataTime
	{
	    get
	    {
		return _lastDataTime;
	    }
	}


	public virtual string CommentString 
	{
	    set
	    {
		_commentString = value;
	    }
	}

	/// <summary>
	/// Output needs data from the last written time onward.
	/// </summary>
	public override IOhTimePointImmutable NecessaryTimeFrom
	{
	    get
	    {
		return _lastDataTime;
	    }
	}
	
	public override IOhTimePointImmutable NecessaryTimeTo
	{
	    get
	    {
		return new OhTimePoint(2100, 0L);
	    }
	}
	
	public abstract override string DataType
	{
	    get;
	}
	
	public virtual bool writeHeader(){
	    StreamWriter sw = null;
	    try{
		// Opening without append truncates any earlier file, so the header always starts a fresh
		// file.
		sw = new StreamWriter(_objectName);
	    }
	    catch(IOException ie){
		ie = new IOException("Output file does not found.");
		throw ie;
	    }
	    sw.AutoFlush = true;
	    sw.Write("# " + _objectName + " " + OhObject.NEWLINE + "# "
		     );
	    for(int i = 0; i < 70; i++) sw.Write("-");
	    sw.Write(OhObject.NEWLINE);
	    // The sender's description is written with every line prefixed by "#   ".
	    _sender.oPrint(sw, "#   ");
	    sw.Write("# ");
	    for(int i = 0; i < 70; i++) sw.Write("-");
	    sw.Write(OhObject.NEWLINE);
	    if(_commentString != null)
		sw.Write("# " + _commentString + OhObject.NEWLINE);
	    string sendString = _sender.CommentString;
	    if(sendString != null)
		sw.Write("# " + sendString + OhObject.NEWLINE);
	    ArrayList dctVec = _sender.DctVec;
	    int size = dctVec.Count;
	    sw.Write("# DataConnectionType = ");
	    // Lists every connection type as index:name, then on the next line writes the marker #&
	    // dctVec, the sender's entry count and each entry.
	    for(int i = 0; i < DataConnectionTypeOption.NumOfDCT;i++){
		sw.Write(i + ":" 
			 + DataConnectionTypeOption.getDctTypeStr(i) + " ");
	    }
	    sw.Write(OhObject.NEWLINE + "#& dctVec " + size + " ");
	    for(int i = 0; i < size;i++){
		sw.Write(" " + (DataConnectionType)dctVec[i]);
	    }
	    sw.Write(OhObject.NEWLINE);
	    sw.Write(OhObject.NEWLINE);
	    sw.Close();
	    return true;
	}
	
	public override void outputData(){
	    int numOfData = 0;
	    OhArrayList[] taDatapack = new OhArrayList[1];
	    OhArrayList datapacks;
	    taDatapack[0] = new OhArrayList();
	    numOfData = 0;
	    int[] temp = new int[1];
	    temp[0] = numOfData;

	    // The one-element arrays carry the pack list and its count back out of getDataPackArray.
	    getDataPackArray(taDatapack,temp);
	    datapacks = taDatapack[0];
	    numOfData = temp[0];
	    // Nothing is written unless the newest pack, the last in the list, is later than
	    // _lastDataTime.
	    if(((OhDataPack)
		(datapacks)[numOfData-1]).DataTime.CompareTo(_lastDataTime) >0){
		string initString = "";
		// This is a reference comparison, so the header is written only while _lastDataTime is
		// still the OhTimePointMin object set by the constructor.
		if(_lastDataTime == OhTimePoint.OhTimePointMin)
		    writeHeader();
		StreamWriter sw = null;
		try{
		    sw = new StreamWriter(_objectName, true, 
					  System.Text.Encoding.Default
					  );
		}
		catch (IOException ie) {
		    throw ie;
		}
		
		// A first pack stamped with the minimum time is written ahead of the rest. The scan below
		// passes over it while _lastDataTime is that minimum, since its time is not later.
		if(((OhDataPack)datapacks[0]).DataTime.CompareTo(OhTimePoint.OhTimePointMin)
		   == 0){
		    ((OhDataPack)datapacks[0]).dpack2Ofile(sw);
		    sw.Write(initString + OhObject.NEWLINE);		
		}
		int startPoint = 0;
		// Finds the first pack later than _lastDataTime. For stamps 1,2,3,4 and _lastDataTime 2,
		// startPoint becomes 2, so packs 3 and 4 are written, one per line.
		for(startPoint = 0;startPoint
			< numOfData
			; startPoint++){
		    if(((OhDataPack)
			(datapacks)[startPoint]).DataTime.CompareTo(_lastDataTime) >0){
			break;
		    }
		}
		
		for(int i = startPoint; i < numOfData; i++){
		    ((OhDataPack)datapacks[i]).dpack2Ofile(sw);
		    sw.Write(initString + OhObject.NEWLINE);
		}
		
		sw.Close();
		// Keeps the last pack's time object itself, since DataTime returns the pack's field.
		_lastDataTime = ((OhDataPack)
				 datapacks[numOfData-1]).DataTime;
		reduceDataPackStock();
	    }
	}
	
	
	public override void cPrint(StreamWriter aSw, string aHead){
	    aSw.Write(aHead + "OhInputFile : " 
		      + _className + "<" + DataType + "> "
		      + _objectName + " " + OhObject.NEWLINE
		      );
	}
	
	public override void oPrint(StreamWriter aSw, string aHead){
	    cPrint(aSw, aHead);
	    if(_sender == null)
		return;
	    string head = aHead + "  output < ";
	    _sender.oPrint(aSw,head);
	}
    }
}
