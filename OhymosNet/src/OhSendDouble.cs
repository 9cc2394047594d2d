using System.Collections;

namespace OhymosNet{
    /// <summary>
    /// OhSendDouble.cs
    /// </summary>

    public class OhSendDouble:OhSendPort{
	
	public override void init(string aPortName, int aPortNum){
	    base.init(aPortName, aPortNum);
	}

	public override void init(string aPortName, int aPortNum, 
				  ArrayList aDctVec){
	    base.init(aPortName, aPortNum, aDctVec);
	}

	/// <summary>
	/// Replaces the connection type list with one holding only aDct; any earlier entries are
	/// dropped.
	/// </summary>
	public void init(string aPortName, int aPortNum, DataConnectionType aDct){
	    base.init(aPortName, aPortNum);
	    _dctVec = 
		ArrayList.Synchronized(new ArrayList());
	    _dctVec.Add(aDct);
	}
	
	public OhSendDouble(){
	    _className = "OhSendDouble";
	}
	
	public OhSendDouble(string aPortName, int aPortNum):
	    base(aPortName, aPortNum)
	{
	    _className = "OhSendDouble";
	}

	public OhSendDouble(string aPortName, int aPortNum, 
			    ArrayList aDctVec):
	    base(aPortName, aPortNum, aDctVec)
	{
	    _className = "OhSendDouble";
	}

	public OhSendDouble(string aPortName, int aPortNum, 
			    DataConnectionType aDct) :
	    base(aPortName, aPortNum)
	{
	    // The base constructor leaves the list to be set here, with the single given type.
	    _dctVec = 
		ArrayList.Synchronized(new ArrayList());
	    _dctVec.Add(aDct);
	    _className = "OhSendDouble";
	}
	
	
	public virtual DataConnectionType DataConnectionType{
	    set{
		// Each set replaces the whole list with a new synchronized one-element list.
		_dctVec = 
		    ArrayList.Synchronized(new ArrayList());
		_dctVec.Add(value);
	    }
	}
	
	public override string DataType{
	    get{
		return "double";
	    }
	}
	
        /// <summary>
	/// 
	/// data sending method
	/// </summary>
	///
	/// <param name="aT">time stamp added to the data</param>
	///
	/// <param name="aValue">double value to be packed into OhDataPack object</param>

	public virtual void sendData(IOhTimePointImmutable aT, double aValue){
	    // Each call stores a new pack; the time and value are packed into an OhDataPackDouble.
	    dataPackStock(new OhDataPackDouble(aT, aValue));
	}
	
        /// <summary> 
	/// receiving methods
	/// </summary>
	/// 
        /// <remarks> this method is intended to use data transferring 
	/// from one machine to another on the network
	/// </remarks>

	public override void sendByString(string aDataStr){
	    // The string is parsed by OhDataPackDouble; its format must match what that class writes.
	    dataPackStock(new OhDataPackDouble(aDataStr));
	}
	
	public override string basicInfo(){
	    return "classname: " + _className
		+ OhObject.NEWLINE
		+ "datatype it carries: " 
		+ DataType;
	}
    }
}
