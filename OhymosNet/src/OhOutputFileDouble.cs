using System;

namespace OhymosNet
{
	/// <summary>
	/// Concrete class for storing double values.
	/// </summary>
	public class OhOutputFileDouble : OhOutputFile
	{
		/// <summary>
		/// Return "double" and is used internally in the package.
		/// </summary>
		public override String DataType {
			get {
				// Data type tag for the recorded values.
				return "double";
			}
		}

		/// <summary>
		/// First constructor. Created objects use default line length.
		/// </summary>
		public OhOutputFileDouble()
		{
			_className="OhOutputFileDouble";
		}

		/// <summary>
		/// Second constructor which set the length of a single output line.
		/// </summary>
		/// <param name="aFileName">Output file name.</param>
		/// <param name="aLineLength">The length of an output line.</param>
		public OhOutputFileDouble(String aFileName, int aLineLength) : base(aFileName, aLineLength)
		{
			_className="OhOutputFileDouble";
		}

		/// <summary>
		/// Third constructor.
		/// </summary>
		/// <param name="aFileName">Output file name.</param>
		public OhOutputFileDouble(String aFileName) : base(aFileName, 128)
		{
			// Uses a line length of 128 when none is given.
			_className="OhOutputFileDouble";
		}

		/// <summary>
		/// Returns class information used for debugging.
		/// </summary>
		/// <returns>class information.</returns>
		public override String basicInfo()
		{
			// Debug text built from the class name and the data type tag.
			return "classname: " + _className + NEWLINE +
				"not an abstact class" + NEWLINE +
				"datatype it records: " + DataType;
		}
	}
}
