using System;

namespace OhymosNet
{
	/// <summary>
	/// A port which passes through long values.<br>
	/// Type template pattern is used.
	/// </summary>
	public class OhRelayLong : OhRelayPort
	{
		/// <summary> Port attribute to classify the kind of relay port. </summary>
		public override String DataType {
			get {
				// Port kind tag, used to match this relay with ports of the same data type.
				return "long";
			}
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <param name="aPortName">Port name.</param>
		/// <param name="aPortNum">Port number.</param>
		public override void init(String aPortName, int aPortNum)
		{
			base.init(aPortName, aPortNum);
		}

		/// <summary>
		/// Constructs this instance.
		/// </summary>
		public OhRelayLong() 
		{
			_className="OhRelayLong";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OhRelayLong"/> class.
		/// </summary>
		/// <param name="aPortName">Port name.</param>
		/// <param name="aPortNum">Port number.</param>
		public OhRelayLong(String aPortName, int aPortNum) : base(aPortName, aPortNum)
		{		
			_className="OhRelayLong";
		}
	}
}
