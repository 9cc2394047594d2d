using System;
using System.IO;

namespace OhymosNet
{
	/// <summary>
	/// Time-stamped long value. In text form it is year, seconds, fraction and value, separated by
	/// blanks.
	/// </summary>
	public class OhDataPackLong : OhDataPack, System.ICloneable
  {
    private long _dataValue;
		
		public OhDataPackLong()
		{
			_dataValue = 0;
		}
		public OhDataPackLong(IOhTimePointImmutable aDataTime, long aDataValue)
		{
			_dataTime.copy(aDataTime);
			_dataValue = aDataValue;
		}
		/// <summary>
		/// A parse failure prints the stack trace and is thrown on. A missing word passes null to
		/// Parse, which throws ArgumentNullException, and that one is not caught.
		/// </summary>
		public OhDataPackLong(String aDataStr)
		{
			OhStringReader sr;
			long val = 0;
			
			try
			{
				sr = new OhStringReader(aDataStr);
				_dataTime.Year = Int32.Parse(sr.readWord());
				_dataTime.Tsec = Int64.Parse(sr.readWord());
				_dataTime.Frac = Double.Parse(sr.readWord());
				val = Int64.Parse(sr.readWord());
			}
			catch (IOException ioe)
			{
				Console.WriteLine(ioe.StackTrace);
			}
			catch (FormatException fe)
			{
				Console.WriteLine(fe.StackTrace);
				throw;
			}
			_dataValue = val;
		}
		
		public long DataValue
		{ 
			get
			{
				return _dataValue;
			}
		}
		
		public override String DataType
		{
			get
			{
				return "long";
			}
		}
  
		public override void  dpack2Ofile(StreamWriter sw)
		{
			sw.Write(_dataTime.Year + " " + _dataTime.Tsec + " " + _dataTime.Frac + " " + DataValue);
		}
  
		public override void  dpack2File(StreamWriter sw)
		{
			sw.Write("(" + _dataTime.Year + ")" + OhDataPack.NEWLINE);
			sw.Write("(" + _dataTime.Tsec + ")" + OhDataPack.NEWLINE);
			sw.Write("(" + _dataTime.Frac + ")" + OhDataPack.NEWLINE);
			sw.Write("(" + _dataValue + ")" + OhDataPack.NEWLINE);
		}
  
		public override Object Clone()
		{
			OhDataPackLong ret = new OhDataPackLong(_dataTime, _dataValue);
			return ret;
		}

		/// <summary>
		/// The product is truncated toward zero, e.g. 7 × 0.5 gives 3.
		/// </summary>
		public virtual void  multiply(double aFactor)
		{
			_dataValue = (long) (_dataValue * aFactor);
		}
  
		public override String ToString()
		{
			return _dataTime + " " + _dataValue;
		}
	}
}
