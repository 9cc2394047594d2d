/*
 * Base for timestamped data packs: each pack owns a time point created in its constructor and left
 * out of serialization, and subclasses supply a type name, cloning and two writers to a
 * StreamWriter.
 */
using System;
using System.IO;

namespace OhymosNet{
    /// <summary>
    /// OhDataPack.cs
    /// </summary>

    [Serializable()]
    public abstract class OhDataPack:ICloneable{
	/* data */
        /// <summary> data time stamp 
	///           
	/// </summary>
	[NonSerialized]
	protected internal OhTimePoint _dataTime;

        /// <summary> NEWLINE string </summary>
	protected internal static string NEWLINE = Environment.NewLine;
        /* methods */
	public OhDataPack(){
	    _dataTime      = new OhTimePoint();
	}
	
	public IOhTimePointImmutable DataTime{
	    get{
		return _dataTime;
	    }
	    set{
		// Copies into the existing time object instead of replacing the reference, so the pack
		// keeps its own instance.
		_dataTime.copy(value);
	    }
	}

	public abstract string DataType
	{
	    get;
	}

	public abstract void dpack2File(StreamWriter sw);

	public abstract void dpack2Ofile(StreamWriter sw);

	public abstract object Clone();
    }
}
