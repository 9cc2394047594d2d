/*
 * Send port that wraps float values in float data packs and passes them to dataPackStock, either
 * from a time and value or from a text line parsed by the pack. Connection types come either as a
 * list handed to the base or as a single DataConnectionType. A single type replaces _dctVec with a
 * new synchronized list holding only that type.
 */
using System;
using System.Collections;


namespace OhymosNet
{
	public class OhSendFloat:OhSendPort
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
		/// Runs the base two-argument init first and only then replaces _dctVec, so any list set
		/// earlier is dropped.
		/// </summary>
		public  void  init(String aPortName, int aPortNum, DataConnectionType aDct)
		{
			base.init(aPortName, aPortNum);
			_dctVec = ArrayList.Synchronized(new ArrayList());
			_dctVec.Add(aDct);
		}
		
		public OhSendFloat()
		{
			_className = "OhSendFloat";
		}
		
		public OhSendFloat(String aPortName, int aPortNum):base(aPortName, aPortNum)
		{
			_className = "OhSendFloat";
		}
		
		public OhSendFloat(String aPortName, int aPortNum, ArrayList aDctVec):base(aPortName, aPortNum, aDctVec)
		{
			_className = "OhSendFloat";
		}
		
		public OhSendFloat(String aPortName, int aPortNum, DataConnectionType aDct) : base(aPortName, aPortNum)
		{
			_dctVec = ArrayList.Synchronized(new ArrayList());
			_dctVec.Add(aDct);
			_className = "OhSendFloat";
		}
		
		/// <summary>
		/// Write-only; each assignment discards the connection types held before.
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
				return "float";
			}
		}

		
		public virtual void  sendData(IOhTimePointImmutable aT, float aValue)
		{
			dataPackStock(new OhDataPackFloat(aT, aValue));
		}
		
		public override void  sendByString(String aDataStr)
		{
			dataPackStock(new OhDataPackFloat(aDataStr));
		}

		
		public override String basicInfo()
		{
			return "classname: " + _className + NEWLINE + "datatype it carries: " + DataType;
		}
	}
}
