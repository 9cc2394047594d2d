/*
 * A data pack that pairs a time point with a double value. It is built empty with value 0, from a
 * time and a value, or from a whitespace-separated string. It writes itself either as one
 * space-separated line or as four parenthesized lines, and Clone builds a new pack from the
 * current time and value.
 */
using System;
using System.IO;

namespace OhymosNet
{
	public class OhDataPackDouble:OhDataPack, ICloneable
	{
		private double _dataValue;

		public OhDataPackDouble()
		{
			_dataValue = 0;
		}

		public OhDataPackDouble(IOhTimePointImmutable aDataTime, double aDataValue)
		{
			_dataTime.copy(aDataTime);
			_dataValue = aDataValue;
		}

		/// <summary>
		/// Reads whitespace-separated year, tsec, frac and value in that order; a parse failure is
		/// printed to the console and thrown on.
		/// </summary>
		public OhDataPackDouble(string aDataStr)
		{
			double dataValue = 0;

			try
			{
				OhStringReader sr = new OhStringReader(aDataStr);

				_dataTime.Year = int.Parse(sr.readWord());
				_dataTime.Tsec = long.Parse(sr.readWord());
				_dataTime.Frac = double.Parse(sr.readWord());
				dataValue = double.Parse(sr.readWord());
			}
			catch (IOException e)
			{
				// An IOException from the reader is only printed. Construction goes on, the time
				// fields keep whatever was read and the value stays 0.
				Console.WriteLine(e.StackTrace);
			}
			catch (FormatException e)
			{
				Console.WriteLine(e.StackTrace);
				throw;
			}

			// The value is stored only after the try block, so it holds either the parsed number
			// or 0.
			_dataValue = dataValue;
		}

		public double DataValue
		{
			get
			{
				return _dataValue;
			}
		}

		public override string DataType
		{
			get
			{
				return "double";
			}
		}

		public override void dpack2Ofile(StreamWriter sw)
		{
			// Writes the same four fields in the order the string constructor reads them, with no
			// trailing newline.
			sw.Write(_dataTime.Year + " " + _dataTime.Tsec + " " + _dataTime.Frac + " " + DataValue);
		}

		public override void dpack2File(StreamWriter sw)
		{
			// Each field is wrapped in parentheses and followed by OhDataPack.NEWLINE, giving four
			// lines per pack.
			sw.Write("(" + _dataTime.Year + ")" + OhDataPack.NEWLINE);
			sw.Write("(" + _dataTime.Tsec + ")" + OhDataPack.NEWLINE);
			sw.Write("(" + _dataTime.Frac + ")" + OhDataPack.NEWLINE);
			sw.Write("(" + _dataValue + ")" + OhDataPack.NEWLINE);
		}

		//*************************************************************************Clone

		public override object Clone()
		{
			OhDataPackDouble dataPackDouble = new OhDataPackDouble(_dataTime, _dataValue);
			return dataPackDouble;
		}

		public virtual void multiply(double aFactor)
		{
			// Scales the value in place and leaves the time unchanged.
			_dataValue *= aFactor;
		}

		public override string ToString()
		{
			return _dataTime.ToString() + " " + _dataValue;
		}
	}
}
