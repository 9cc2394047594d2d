using System;
using System.Collections;
using System.Text;
using System.IO;

namespace OhymosNet
{
    /// <summary>
    /// Abstract class of RelayPort
    /// This class is abstract class of RelayPort which relay each type of DataPack.
    /// This class has already defined each method for each class.
    /// One who makes a new instance of each type extend this class and add some methods if it is necessary.
    /// @When new sub class of RelayPort is defined, right function is assigned in each method.
    /// </summary>
    public abstract class OhRelayPort : OhSenderPort
    {
        /// <summary>
        /// Sender this port forwards every call to. It stays null until setSender succeeds, and all
        /// forwarding members dereference it, so they throw if called first.
        /// </summary>
        protected internal OhSenderPort _sender;

        /// <summary>DataPack type. Sub classes implement this method.</summary>
        public abstract override String DataType { get; }

        /// <summary>
        /// Initialize this class.
        /// </summary>
        public override void init(String aPortName, int aPortNum)
        {
            // Only the base setup runs here. _sender is left as it is, so re-initialising does not
            // disconnect the port.
            base.init(aPortName, aPortNum);
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public OhRelayPort() : base()
        {
            // A new relay always starts unconnected, because setSender refuses to replace an
            // existing sender.
            _sender = null;
            _className = "OhRelayPort";
        }

        /// <summary>
        /// constructor.
        /// </summary>
        public OhRelayPort(String aPortName, int aPortNum) : base()
        {
            _sender = null;
            _className = "OhRelayPort";
            // Name and number are assigned directly instead of through init.
            _objectName = aPortName;
            _objectNumber = aPortNum;
        }

        /// <summary>Get the oldest data time in the data pack.</summary>
        public override IOhTimePointImmutable OldestDataTime { get { return _sender.OldestDataTime; } }
        /// <summary>Get the newest data time in the data pack.</summary>
        public override IOhTimePointImmutable NewestDataTime { get { return _sender.NewestDataTime; } }
        /// <summary>Get the number of DataPacks.</summary>
        public override int NumberOfDataPacks { get { return _sender.NumberOfDataPacks; } }
        /// <summary>Get the DCTVec.</summary>
        public override ArrayList DctVec { get { return _sender.DctVec; } set { _sender.DctVec = value; } }
        /// <summary>Get the DataPackArray.</summary>
        public override OhArrayList DataPackArray { get { return _sender.DataPackArray; } }

        /// <summary>
        /// Connect an input object to the DataPack Stock of the input.
        /// </summary>
        public override void setSender(OhPort aSender)
        {
            // Only one sender can ever be attached. A second call throws and prints both the
            // current and the rejected sender, even when they are the same object.
            if ( aSender == null )
            { throw new System.ArgumentNullException("\"aSender\"(argument) is null." + oPrintString(" > ")); }
            if ( _sender != null )
            {
                // The details of both ports are collected in a string so they can be put into the
                // exception message.
                StringWriter sw = new StringWriter();
                _sender.cPrint(sw, " >    connected to  : ");
                aSender.cPrint(sw, " >    connecting to  : ");
                string info = sw.ToString();
                sw.Close();
                throw new OhError
                    ("_sender has already been set." + NEWLINE + info);
            }
            // Check DataPack type
            String sType = aSender.DataType;
            String myType = DataType;
            if ( !(sType.Equals(myType)) )
            {
                throw new OhError("data pack type of this port and that of \"aSender\" are different." +
                                   NEWLINE + aSender.oPrintString(" > s > ") +
                                   oPrintString(" > "));
            }
            // The cast throws when aSender is an OhPort but not an OhSenderPort. This only happens
            // after the null, duplicate and type checks have passed, so on failure _sender stays
            // null.
            _sender = ( OhSenderPort )aSender;
        }

        /// <summary>
        /// Check whether this port is ready or not.
        /// </summary>
        public override bool areYouReady()
        {
            // A relay counts as ready once a sender and at least one receiver are attached.
            return ( _sender != null && _numberOfReceivers > 0 );
        }

        /// <summary>
        /// Create dataPackArray. This port accesses a sender port.
        /// </summary>
        public override void setDataPackArray()
        {
            // The relay keeps no stock of its own. The array, the requested times and the
            // reduction all live in the sender, so every relay chained to it sees the same state.
            _sender.setDataPackArray();
        }

        /// <summary>
        /// Calculate requested time.
        /// @Change@ i_job, startT, and endT members of receivers.
        /// </summary>
        /// <exception cref="OhErrorP">When errors of types derived from OhError are occured.</exception>
        public override void calReq()
        {
            _sender.calReq();
        }

        /// <summary>
        /// Judge whether you can take aFromT(inclusive) - aToT(exclusive)
        /// from this port or not.
        /// </summary>
        /// <param name="aTFrom">from time of time range</param>
        /// <param name="aTTo">to time of time range</param>
        /// <returns>whether you can take it or not.</returns>
        public override bool canYouGetData(IOhTimePointImmutable aTFrom, IOhTimePointImmutable aTTo)
        {
            return _sender.canYouGetData(aTFrom, aTTo);
        }

        /// <summary>
        /// get data in given time period as OhArrayList[].
        /// </summary>
        /// <param name="aDpArray">["yyyymmddhhmm"]-th element is Dp array of time yyyymmdd.</param>
        /// <param name="aNumOfDp">["yyyymmddhhmm"]-th element is number of data in Dp array
        ///  of time yyyymmdd.</param>
        /// <exception cref="OhErrorP">When errors of types derived from OhError are occured.</exception>
        public override void getDataPackArray(OhArrayList[] aDpArray, int[] aNumOfDp)
        {
            _sender.getDataPackArray(aDpArray, aNumOfDp);
        }

        /// <summary>
        /// Get data packs from this port and store them into data pack stock.
        /// </summary>
        /// <param name="aFormer">data with time of data next to aDataTime : '>=' case
        ///                        data with time of aDataTime             : '(' or ')' case
        ///                        data with time before aDataTime by 1 tick   : '<' case</param>
        /// <param name="aDataTime">instance which specify the data time of requested DataPack.
        /// @Remark@ can not be null, this can not be receiver's time indication VariableT.</param>
        /// <param name="aLater">data with time of aDataTime : '>=' case
        ///                       data with time before aDataTime by 1 tick : '( or '<' case
        ///                       data with time of aDataTime               : ')' case</param>
        /// <param name="aMode">When aMode > '>=', interpolation or extrapolation is performed.
        /// Functions which relay these data are prepared because it takes time to perform
        /// the interpolation.</param>
        /// <returns>the result of relay is whether data in requested time exists or not.</returns>
        /// <exception cref="OhErrorP">When errors of types derived from OhError are occured.</exception>
        public override bool getDataPack(Object[] aFormer, OhTimePoint aDataTime, Object[] aLater, char aMode)
        {
            // The mode character is passed on unchanged. Interpolation and extrapolation happen in
            // the sender, not here.
            return( _sender.getDataPack(aFormer, aDataTime, aLater, aMode));
        }
        /// <summary><see cref="getDataPack(Object[], OhTimePoint, Object[], char)"/>
        /// in case of aMode == 'b'.</summary>
        /// <exception cref="OhErrorP">When errors of types derived from OhError are occured.</exception>
        public virtual bool getDataPack(Object[] aFormer, OhTimePoint aDataTime, Object[] aLater)
        {
            // This overload fixes the mode to 'b'.
            return (_sender.getDataPack(aFormer, aDataTime, aLater, 'b'));
        }

        /// <summary>
        /// Reduce stock of data pack.
        /// </summary>
        public override void reduceDataPackStock()
        {
            _sender.reduceDataPackStock();
        }

        /// <summary>
        /// Print this object.
        /// </summary>
        /// <param name="aPw">PrintWriter instance to which this object information is printed.</param>
        /// <param name="aHead">string which is put at the first part of each line.</param>
        public override void printConnection(StreamWriter aPw, String aHead)
        {
            // The header is printed first, so even an unconnected relay identifies itself.
            oPrint(aPw, aHead);
            if ( _sender == null )
            {
                aPw.Write(aHead + "\tNot connected to sender." + NEWLINE);
            }
            else
            {
                StringBuilder strB = new StringBuilder("");
                // A null head is skipped here, but line 190 and line 201 concatenate aHead
                // directly, and concatenating null gives an empty string.
                if ( aHead != null ) strB.Append(aHead);
                strB.Append("Connected > ");
                string head = strB.ToString();
                _sender.oPrint(aPw, head);
                // Receivers are listed only when a sender exists. Without one, only the missing
                // sender is reported.
                if ( _numberOfReceivers <= 0 )
                {
                    aPw.Write(aHead + "\tNot connected to receiver." + NEWLINE);
                }
                else
                {
                    for (int i = 0; i < _numberOfReceivers; i++)
                        ((OhObject)_receiverArray[i]).oPrint(aPw, head);
                }
            }
        }

        /// <summary>
        /// Print this object.
        /// </summary>
        public virtual void printConnection(StreamWriter aSw)
        {
            // Same layout as the two-argument printConnection, with the head fixed at four spaces.
            oPrint(aSw, "    ");
            if ( _sender == null )
            {
                aSw.Write("    \tNot connected to sender." + NEWLINE);
            }
            else
            {
                StringBuilder strB = new StringBuilder("    ");
                strB.Append("Connected > ");
                string head = strB.ToString();
                _sender.oPrint(aSw, head);
                if ( _numberOfReceivers <= 0 )
                {
                    aSw.Write("    \tNot connected to receiver." + NEWLINE);
                }
                else
                {
                    for (int i = 0; i < _numberOfReceivers; i++)
                        ((OhObject)_receiverArray[i]).oPrint(aSw, head);
                }
            }
        }
    }
}
