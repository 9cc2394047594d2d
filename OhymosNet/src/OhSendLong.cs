/*
 * Send port that carries long values. sendData and sendByString wrap either a time and value or a
 * text line in an OhDataPackLong and stock it through dataPackStock. The constructor and the init
 * overload that take a single DataConnectionType, and the DataConnectionType setter, replace the
 * connection-type list with a new synchronized list holding just that entry. Any list set before
 * is dropped.
 */
using System.Collections;

namespace OhymosNet
{
    public class OhSendLong : OhSendPort
    {
        public override void init(string aPortName, int aPortNum)
        {
            base.init(aPortName, aPortNum);

        }

        public override void init(string aPortName, int aPortNum, System.Collections.ArrayList aDctVec)
        {
            base.init(aPortName, aPortNum, aDctVec);

        }

        /// <summary>
        /// Write-only; each set replaces the list, so setting it twice leaves only the second type.
        /// </summary>
        public virtual DataConnectionType DataConnectionType
        {
            set
            {
                this._dctVec = ArrayList.Synchronized(new ArrayList());
                this._dctVec.Add(value);
            }

        }


        public override string DataType
        {
            get
            {
                return "long";
            }

        }

        public void init(string aPortName, int aPortNum, DataConnectionType aDct)
        {
            // base.init runs first, so the one-entry list replaces whatever list the base set up.
            base.init(aPortName, aPortNum);
            this._dctVec = ArrayList.Synchronized(new ArrayList());
            this._dctVec.Add(aDct);
        }


        public OhSendLong()
            : base()
        {
            this._className = "OhSendLong";
        }


        public OhSendLong(string aPortName, int aPortNum)
            : base(aPortName, aPortNum)
        {
            this._className = "OhSendLong";
        }

        public OhSendLong(string aPortName, int aPortNum, ArrayList aDctVec)
            : base(aPortName, aPortNum, aDctVec)
        {
            this._className = "OhSendLong";
        }

        public OhSendLong(string aPortName, int aPortNum, DataConnectionType aDct)
            : base(aPortName, aPortNum)
        {
            // Runs after the base constructor and replaces its list in the same way.
            this._dctVec = ArrayList.Synchronized(new ArrayList());
            this._dctVec.Add(aDct);
            this._className = "OhSendLong";
        }


        public virtual void sendData(IOhTimePointImmutable aT, long aValue)
        {
            this.dataPackStock(new OhDataPackLong(aT, aValue));
        }


        public override void sendByString(string aDataStr)
        {
            this.dataPackStock(new OhDataPackLong(aDataStr));
        }

        public override string basicInfo()
        {
            // For this class the text is "classname: OhSendLong", a line break, then "datatype it
            // carries: long".
            return "classname: " + this._className + NEWLINE + "datatype it carries: " + DataType;
        }
    }
}
