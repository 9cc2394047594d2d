/*
 * Send port that wraps int values in int data packs and passes them to dataPackStock, either from
 * a time and value or from a text line parsed by the pack. Connection types come either as a list
 * handed to the base or as one DataConnectionType. That single type replaces _dctVec with a new
 * synchronized list containing only it.
 */
using System;
using System.Collections;


namespace OhymosNet
{
	public class OhSendInt:OhSendPort
	{
		public override void  init(String aPortName, int aPortNum)
		{
			base.init(aPortName, aPortNum);
		}
		public override void  init(String aPortName, int aPortNum, ArrayList aDctVec)
		{
			base.init(aPortName, aPortNum, aDctVec);
		}
		/// <summary>
		/// The base init runs before _dctVec is replaced, so any list set earlier is lost.
		/// </summary>
		public  void  init(String aPortName, int aPortNum, DataConnectionType aDct)
		{
			base.init(aPortName, aPortNum);
			_dctVec = ArrayList.Synchronized(new ArrayList());
			_dctVec.Add(aDct);
		}
		
		public OhSendInt()
		{
			_className = "OhSendInt";
		}
		
		public OhSendInt(String aPortName, int aPortNum):base(aPortName, aPortNum)
		{
			_className = "OhSendInt";
		}
		
		public OhSendInt(String aPortName, int aPortNum, ArrayList aDctVec):base(aPortName, aPortNum, aDctVec)
		{
			_className = "OhSendInt";
		}
		
		public OhSendInt(String aPortName, int aPortNum, DataConnectionType aDct) : base(aPortName, aPortNum)
		{
			_dctVec = ArrayList.Synchronized(new ArrayList());
			_dctVec.Add(aDct);
			_className = "OhSendInt";
		}
		
		/// <summary>
		/// Write-only; every assignment drops the connection types held before.
		/// </summary>
		public virtual DataConnectionType DataConnectionType
		{
			set
			{
				_dctVec = ArrayList.Synchronized(new ArrayList());
				_dctVec.Add(value);
			}
			
		}
		
		public override String DataType
		{
			get
			{
				return "int";
			}
		}

		
		
		public virtual void  sendData(IOhTimePointImmutable aT, int aValue)
		{
			dataPackStock(new OhDataPackInt(aT, aValue));
		}
		
		public override void  sendByString(String aDataStr)
		{
			dataPackStock(new OhDataPackInt(aDataStr));
		}

		
		public override String basicInfo()
		{
			return "classname: " + _className + NEWLINE + "datatype it carries: " + DataType;
		}
	}
}
