namespace OhymosNet{
    /// <summary>
    /// OhOutputFilePort
    /// 
    /// Abstract class corresponding to "output file" (OhymosIII)
    /// </summary>
    
    public abstract class OhOutputPort:OhReceivePort{
	/* data */
	
	/* methods */
	public override void init(string aPortName, int aPortNum){
	    // The port number passed in becomes the port's object number.
	    base.init(aPortName,aPortNum);
	}
	

	public abstract override string DataType
	{
	    get;
	}

	public abstract void outputData();

	public OhOutputPort()
	{
	    _className = "OhOutputPort";
	}

	public OhOutputPort(string aPortName, int aPortNum)
	{
	    _className = "OhOutputPort";
	    init(aPortName, aPortNum);
	}
    }
}
