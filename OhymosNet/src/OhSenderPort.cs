using System;
using System.Text;
using System.IO;

namespace OhymosNet
{
	/// <summary>
	/// Summary description for OhSenderPort.
	/// </summary>
	public  abstract class OhSenderPort : OhPort
	{
		/**
		 * <para>List of receiver ports registered<br></br>
		 * to this sender port.<br></br>
		 * <br></br>
		 * List of receivers is converted to an array.</para>
		 */
		protected internal OhLinkedList _bufferList;

		/** 
		 * <para>An array of receiver ports.</para>
		 */
		protected internal object[] _receiverArray;
		/**
		 * <para>The number of receiver ports.</para>
		 */
		protected internal int _numberOfReceivers;
		/**
		 * <para>A comment written for this port.</para>
		 *  
		 */
		protected internal System.String _commentString;

		/// <summary>
		/// <para>This is an abstract method which is returned.</para>
		/// <para>The method should be defined in each subclass of <code>OhSenderPort.</code></para>
		/// </summary>
		public abstract override System.String DataType
		{
			get;	
		}
		/// <summary>
		/// <para>Holds data connection type.</para>
		/// </summary>
		public abstract System.Collections.ArrayList DctVec
		{
			get; set;
		}
		/// <summary>
		/// <para>Holds the array consisting of one or more data packs. </para>
		/// <para>The method should be defined in each subclass of <code>OhSenderPort</code>.</para>
		/// </summary>
		public abstract OhArrayList DataPackArray
		{
			get;
		}

		public abstract override void setDataPackArray();
		public abstract override bool canYouGetData(IOhTimePointImmutable aTFrom, IOhTimePointImmutable aTTo);
		public abstract override void getDataPackArray(OhArrayList[] aDpArray, int[] aNumOfDp);

		public abstract override bool getDataPack(object[] aFormer, OhTimePoint aDataTime, object[] aLater, char aMode);

		public abstract override void reduceDataPackStock();

		public override void init(System.String aPortName, int aPortNum)
		{
			base.init(aPortName, aPortNum);
		}

		/// <summary>
		/// <para>Constructor of the class OhSenderPort.</para>
		/// <para>It set a name of class <code>OhSenderPort</code> as <code>_className</code>.</para>
		/// <para>It set the number of registered receivers in the  <code>_numberOfReceivers</code><br></br> variable. (Initial value is -1)</para>
		/// <para>(Invoked when creating a new sender port.)</para>
		/// </summary>
		public OhSenderPort()
		{
			// A value of -1 means the receivers have not been switched into the array yet.
			// Registration is allowed only while this value is negative.
			_receiverArray = null;
			_numberOfReceivers = -1;
			_className = "OhSenderPort";
			_commentString = null;
			_bufferList = new OhLinkedList();
		}
		/// <summary>
		/// <para> This constructor invokes initialization function of OhObject. </para>
		/// <para>It also set a name of class OhSenderPort as '_className' and  set the number of registered receivers in the  <code>_numberOfReceivers</code><br></br> variable.</para>
		/// <para>(Invoked when creating a new sender port.)</para>
		/// </summary>
		/// <param name="aPortName"> a port name
		/// </param>
		/// <param name="aPortNum"> a port number</param>
		public OhSenderPort(System.String aPortName, int aPortNum)
		{
			_receiverArray = null;
			_numberOfReceivers = -1;
			_className = "OhSenderPort";
			_commentString = null;
			init(aPortName, aPortNum);
			_bufferList = new OhLinkedList();
		}

		/// <summary>
		/// <para>Holds a comment written for <code>OhSenderPort</code>.</para>
		/// </summary>
		public virtual System.String CommentString
		{
			get
			{
				return _commentString;
			}

			set
			{
				_commentString = value;
			}
		}

		/// <summary>
		/// <para>Return possibly minimum value of variable "necessaryTimeFrom" of each receiver.</para>
		/// </summary>
		public override IOhTimePointImmutable NecessaryTimeFrom
		{
			get
			{
				// With no owner or no receivers, the widest range is reported, so nothing
				// constrains the sender's range.
				if (_owner == null || _numberOfReceivers <= 0)
				{
					return OhTimePoint.OhTimePointMin;
				}

				// Starts at the maximum so that the first receiver always replaces it, giving the
				// minimum over all receivers.
				IOhTimePointImmutable result = OhTimePoint.OhTimePointMax;
				for (int i = 0; i < _numberOfReceivers; i++)
				{
					IOhTimePointImmutable time = ((OhPort) _receiverArray[i]).NecessaryTimeFrom;
					if (time.CompareTo(result) < 0)
						   result = time;
				}
				return result;
			}
		}
		/// <summary>
		/// <para>Returns possibly maximum value of variable "necessaryTimeTo" registered to each receiver.</para>
		/// </summary>
		public override IOhTimePointImmutable NecessaryTimeTo
		{
			get
			{
				if (_owner == null || _numberOfReceivers <= 0)
				{
					return OhTimePoint.OhTimePointMax;
				}

				// Starts at the minimum so that the result ends as the latest NecessaryTimeTo
				// among the receivers.
				IOhTimePointImmutable result = OhTimePoint.OhTimePointMin;
				for (int i = 0; i < _numberOfReceivers; i++)
				{
					IOhTimePointImmutable time = ((OhPort) _receiverArray[i]).NecessaryTimeTo;
					if (time.CompareTo(result) > 0)
						   result = time;
				}
				return result;  
			}
		}
		/// <summary>
		/// <para>Register port 'receiver' as aReceiver to the list '_bufferList'.</para>
		/// <para> (Invoked when connecting channel to sender port.)</para>
		/// </summary>
		/// <param name="aReceiver">A receiver port.</param>
		public override void registerReceiver(OhObject aReceiver)
		{
			if (aReceiver == null)
			{
				throw new System.ArgumentException("Cannot register 'receiver'" + OhObject.NEWLINE + oPrintString(" > "));
			}

			// '_numberOfReceivers' is initialized as -1 in constructor.
			if (!(_numberOfReceivers < 0))
			{
				throw new OhError("\"_bufferList\" has already been switched.", aReceiver.oPrintString(" > ") + oPrintString(" > "));
			}

			if (_bufferList == null)
			{
				throw new OhError("Cannot register 'receiver'", oPrintString(" > "));
			}

			// Check a type of senderport and receiverport
			System.String senderDataType = DataType;
			System.String receiverDataType = ((OhPort) aReceiver).DataType;
			
			// A receiver must carry the same DataType string as the sender.
			if (!senderDataType.Equals(receiverDataType))
			{
				throw new OhError("'dataType' of this port and  are different.", aReceiver.oPrintString("\"aReceiver\"(arg) > ") + oPrintString(" > "));
			}

			// register this port to the list '_bufferList'
			// if this port have already been registered, no more addition is occured.
			if (_bufferList.Contains(aReceiver))
				return;
			_bufferList.Add(aReceiver);
		}

		/// <summary>
		/// <para>Receiver ports are registered to the array<code>_receiverArray</code>.</para>
		/// <para>The number of receivers are registered to<code> _numberOfReceivers</code>.</para>
		/// <para>New 'this' port is re-connected to receiver ports.</para>
		/// </summary>
		public override void doSwitch()
		{
			// Now, _receiverArray has been set?
			if (!(_numberOfReceivers < 0))
			{
				// The switch can run only once. After it, _bufferList is null and registerReceiver
				// throws.
				throw new OhError("\"_receiverArray\" has already been set.", oPrintString(" > "));
			}

			// The receivers are frozen into an array whose order follows registration. Clearing
			// the list then blocks later registration.
			_receiverArray = (object[])_bufferList.ToArray(typeof(object));   
			_numberOfReceivers = _bufferList.Count;
			_bufferList = null;
			return;
		}


		/// <summary>
		/// <para> Checks whether the receiver ports have been switched to the array.</para>
		/// </summary>
		/// <returns> True if the receiver array has been set, otherwise false.</returns>
		public override bool areYouReady()
		{
			return (_numberOfReceivers >= 0) ? true : false;
		}


		/// <summary>
		///  Connection_P
		/// <para>Print out port connections.</para>
		/// </summary>
		/// <param name="aSw">An output stream.</param>
		/// <param name="aHead">A header of an output stream.</param>
		public override void printConnection(StreamWriter aSw, System.String aHead)
		{
			// sender info
			oPrint(aSw, aHead);
			// This also covers a port that has not been switched yet, where the count is -1.
			if (_numberOfReceivers <= 0)
			{ // not connected
				aSw.Write(aHead + " Not connected." + OhObject.NEWLINE);
				return;
			}

			StringBuilder l = new StringBuilder("");
			if (aHead != null)
				l.Append(aHead);
			l.Append(" Connected > ");
			System.String l2 = l.ToString();

			for (int n = 0; n < _numberOfReceivers; n++)
			{
				// receiver ports
				((OhPort) _receiverArray[n]).oPrint(aSw, l2);
			}
		}
	}
}
