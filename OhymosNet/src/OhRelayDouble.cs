using System;

namespace OhymosNet
{
    /// <summary>
    /// This class relays double type DataPack.
    /// </summary>
    public class OhRelayDouble : OhRelayPort
    {
        ///<summary>Initialize this class.</summary>
        public override void init(String aPortName, int aPortNum)
        {
            base.init(aPortName, aPortNum);
        }

        /// <summary>Constructor.</summary>
        public OhRelayDouble()
            : base()
        {
            _className = "OhRelayDouble";
        }

        ///<summary>Constructor.</summary>
        public OhRelayDouble(String aPortName, int aPortNum) : base(aPortName, aPortNum)
        {
            _className = "OhRelayDouble";
        }

        /// <summary>
        /// DataPack type.
        /// </summary>
        public override String DataType { get { return "double"; } }
    }
}
