/*
 * Reads data lines from a file as int values scaled by a factor. parseSpecLine sets either the
 * connection types or that factor from option lines. makeDataPack and sendByString both parse a
 * data line into an int pack and multiply it, and sendByString also stocks the pack. Options must
 * be parsed before the data lines for the factor to apply.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace OhymosNet
{
	public class OhInputFileInt:OhInputFile
	{
		public override void  init(String aFileName)
		{
			base.init(aFileName);
		}

		/// <summary>
		/// Starts at 1, so values are unchanged unless a multiply option sets another factor.
		/// </summary>
		protected internal double _mulfactor = 1; // multiplicator
		
		// No default constructor is defined: self declared default constructor.
		public OhInputFileInt()
		{
			_className = "OhInputFileInt";
		}
		
		public OhInputFileInt(String aFileName):base(aFileName)
		{
			_className = "OhInputFileInt";
		}
		
		public override String DataType
		{
			get
			{
				return "int";
			}
		}
		
		// Forming a dataPack out of a dataStr
		public override OhDataPack makeDataPack(String aDataStr)
		{
			OhDataPackInt ret = new OhDataPackInt(aDataStr);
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
				// The keyword comes after the first three characters and is compared
				// case-insensitively. For 'multiply 3' there, keywarg is ' 3', and Double.Parse
				// accepts the leading space.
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
			OhDataPackInt dataPack = new OhDataPackInt(aDataStr);
			dataPack.multiply(_mulfactor);
			dataPackStock(dataPack);
		}
	}
}
