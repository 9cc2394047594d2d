/*
 * Reads data lines from a file as double values scaled by a factor. parseSpecLine sets either the
 * connection types or that factor from option lines. makeDataPack and sendByString both parse a
 * data line into a double pack and multiply it, and sendByString also stocks the pack. Options
 * must be parsed before the data lines for the factor to reach them.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace OhymosNet
{
	public class OhInputFileDouble:OhInputFile
	{
		public override void  init(String aFileName)
		{
			base.init(aFileName);
		}

		/// <summary>
		/// Defaults to 1, which leaves values unchanged until a multiply option is read.
		/// </summary>
		protected internal double _mulfactor = 1; // multiplicator
		
		// No default constructor is defined: self declared default constructor.
		public OhInputFileDouble()
		{
			_className = "OhInputFileDouble";
		}

		public OhInputFileDouble(String aFileName):base(aFileName)
		{
			_className = "OhInputFileDouble";
		}
		
		public override String DataType
		{
			get
			{
				return "double";
			}
		}

		// Forming a dataPack out of a dataStr
		public override OhDataPack makeDataPack(String aDataStr)
		{
			OhDataPackDouble ret = new OhDataPackDouble(aDataStr);
			ret.multiply(_mulfactor);
			return ret;
		}

		// Analyze spec lines
		public override void  parseSpecLine(String aSpecLine)
		{
			Regex pat0 = new Regex("(\\w+) ");
			Match m = pat0.Match(aSpecLine.Substring(3, aSpecLine.Length - 3));
			if (m.Success)
			{
				String keyw = m.Groups[1].ToString();
				// The keyword is read after the first three characters and compared
				// case-insensitively. With 'multiply 2.5' there, keywarg is ' 2.5', and
				// Double.Parse accepts the leading space.
				String keywarg = aSpecLine.Substring(3 + keyw.Length);
				if (keyw.ToLower().Equals("dctvec"))
				{
					DctVec = DataConnectionTypeOption.parseDctVec(keywarg);
				}
				else if (keyw.ToLower().Equals("multiply"))
				{
					_mulfactor = Double.Parse(keywarg);
				}
				else
				{
					throw new OhError("OhError wad detected." + NEWLINE + " File: " + _objectName + "." + 
									  NEWLINE + " in:   " + aSpecLine + NEWLINE + 
									  " Unrecognized option: " + keyw + NEWLINE);
				}
			}
			else
			{
				throw new OhError("OhError wad detected." + NEWLINE + " File: " + _objectName + "." + 
								  NEWLINE + " Illegal option line: " + aSpecLine + NEWLINE);
			}
		}
		
		// Send data from the text line.
		public override void  sendByString(String aDataStr)
		{
			OhDataPackDouble dataPack = new OhDataPackDouble(aDataStr);
			dataPack.multiply(_mulfactor);
			dataPackStock(dataPack);
		}
	}
}
