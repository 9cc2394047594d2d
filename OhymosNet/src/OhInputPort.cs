using System;

namespace OhymosNet
{
	/// <summary>
	/// Base class of OhInputPort
	/// </summary>
	public abstract class OhInputPort:OhSendPort
	{

        /// <summary>
        /// Data Type String. I.e. For double, "double" is returned.
        /// </summary>
        /// <value>The type of the data.</value>
        public abstract override string DataType { get; }

        /// <summary>
        /// Hooks into a computation routine to take an input.
        /// </summary>
        public abstract void inputData();

        /// <summary>
        /// Sets the port with a specified name and port number.
        /// </summary>
        /// <param name="aPortName">A port name.</param>
        /// <param name="aPortNum">A port number.</param>
        public override void init(String aPortName, int aPortNum)
		{
		    // This delegates to OhSendPort.init, which sets the default broken-line connection
		    // type.
		    base.init(aPortName, aPortNum);
		}
		
        /// <summary>
        /// Initializes an instance of the <see cref="OhymosNet.OhInputPort"/> class.
        /// </summary>
		public OhInputPort()
		{
			_className = "OhInputPort";
        }

        /// <summary>
        /// Initializes an instance of the <see cref="OhymosNet.OhInputPort"/> class with the specified name and port number.
        /// </summary>
        /// <param name="aPortName">A port name.</param>
        /// <param name="aPortNum">A port number.</param>
        public OhInputPort(String aPortName, int aPortNum)
		{
			_className = "OhInputPort";
			_objectName = aPortName;
			_objectNumber = aPortNum;
        }
		
        /// <summary>
        /// Requests computing an object from which this port get data.
        /// </summary>
	    public override void calReq()
		{
			// An input port has no upstream element that can be asked to compute, so a request for
			// missing data always fails.
			throw new OhCannotGetDataError("");
		}
	}
}
