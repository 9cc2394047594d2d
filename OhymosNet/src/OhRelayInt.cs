/*
 * A relay port that reports its data type as "int", sets _className in both constructors and
 * otherwise defers to OhRelayPort.
 */
namespace OhymosNet
{
	public class OhRelayInt:OhRelayPort
	{
		public override void init(string aPortName, int aPortNum)
		{
			base.init(aPortName, aPortNum);
		}

		public OhRelayInt():base()
		{
			_className = "OhRelayInt";
		}

		public OhRelayInt(string aPortName, int aPortNum):base(aPortName, aPortNum)
		{
			_className = "OhRelayInt";
		}

		public override string DataType
		{
			get
			{
				return "int";
			}
		}
	}
}
