/*
 * File output for float data. The constructors set the class name and pass the file name and line
 * length to the base, and the one-argument form passes 128 as the line length.
 */
using System;

namespace OhymosNet
{
	public class OhOutputFileFloat : OhOutputFile
	{
		public OhOutputFileFloat()
		{
			_className = "OhOutputFileFloat";
		}

		public OhOutputFileFloat(String aFileName, int aLineLength) : base(aFileName, aLineLength)
		{
			_className = "OhOutputFileFloat";
		}

		public OhOutputFileFloat(String aFileName):this(aFileName, 128)
		{
			_className = "OhOutputFileFloat";
		}

		public override String DataType
		{
			get
			{
				return "float";
			}
		}

		public override String basicInfo()
		{
			return "classname: " + _className + NEWLINE + "not an abstact class" + NEWLINE + "datatype it records: " + DataType;
		}
	}
}
