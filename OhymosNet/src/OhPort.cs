using System;

namespace OhymosNet
{
	/// <remarks>
	/// class OhPort
	/// 
	/// Template class for port in OHYMOS. This class is abstract class. 
	/// Class designer for OHYMOS element must create a port class  inheriting this class. 
	/// Although the declaration of the variables or the methods may be various subject to the different data
	/// communication among the elements, there must exist pure virtual 	functions like the functions described
	/// in this class. 
	/// 
	/// OhPort has two roles, i.e.,  sending and receiving.   If you create the class ABCReceivePort which
	/// inherits OhPort-send（) ，OhPort-setTarget（), OhPort-registerReceiver（）, and OhPort-doSwitch() and defines OhPort-getData(), 
	/// it can be usefor for the class ABCReceivePort to receive and ABCSendPort to send.
	/// 
	/// The class ABCReceivePort defines the method sending(), and ABCSendPort defines the method reseiverData().
	/// An instance of the class ABCReceivePort jump out from its port and call method ABCSendPort#sending().  ABCSendPort# sending() communicate with   
	/// instance of ABCSendPort. The instance of ABCSendPort fill the class ABCSendPort with data and jump out from the port of another instance.
	/// </remarks>
    public abstract class OhPort : OhObject
    {
        #region properties that variables types and values must be declared in its sub-class.

        /// <summary>
        /// Get the oldest time in this pack
        /// 
        /// The oldest time means the begin time of the period that this pack will save.
        /// 
        /// This property is used mainly by receiving port.
        /// </summary>
        public abstract IOhTimePointImmutable OldestDataTime
        {
            get;
        }


        /// <summary>
        /// Get the newest time in this pack
        /// 
        /// The newest time means the end time of the period that this pack will save.
        /// 
        /// This property is used mainly by receiving port.
        /// </summary>
        public abstract IOhTimePointImmutable NewestDataTime
        {
            get;
        }


        /// <summary>
        /// Get the number of data packs
        /// 
        /// This property is used only by sending port.
        /// </summary>
        public abstract int NumberOfDataPacks
        {
            get;
        }


        /// <summary>
        /// Get the data time from which this port can provide.
        /// 
        /// This property is used mainly by receiving port.
        /// </summary>
        public abstract IOhTimePointImmutable NecessaryTimeFrom
        {
            get;
        }


        /// <summary>
        /// Get the data time to which this port can provide.
        /// 
        /// This property is used mainly by receiving port.
        /// </summary>
        public abstract IOhTimePointImmutable NecessaryTimeTo
        {
            get;
        }


        /// <summary>
        /// Get the target data type
        /// 
        /// This property gets the target data type.
        /// A port instance is usually created for a pair of an owner element class and an target element class.
        /// That is, if an 'element A' (belonging to class a) needs data from an 'element B' (class b),
        /// the element class 'a' has a receiving port class, while the element class 'b' has a sending port class.
        /// However, the data type returning from the port instance of the sending port instance may
        /// not be necessarily same as that demanded by the recieving port instance. Usually, the different element classes would declare different data types. If the data class of the class 'a' is different from that of the class 'b', 'a' cannot receive data from 'b' because C++ , Java, C # require that the "pointers" or "references" of the receiving variable and the sending varibale must point the same data instance.
        /// 
        /// This get method enables a port instance to get the data type.
        /// The get methods of "sending" port instances returns probWAVE class,
        /// while those of "reciving" port instances retuns probWAVE class or something similar and sufficient to contain the "sending" data type.
        /// 
        /// @see ImosnEleClassDesc OhElement#getReceiveEleClsDesc() OhElement#getSendEleClsDesc()
        /// </summary>
        public abstract System.String DataType
        {
            get;
        }

        #endregion  //properties that variables types and values must be declared in its sub-class.

        #region method that must be overridden in its sub-class.

        public abstract bool areYouReady();

        /// <summary>
        /// Prepare the port object. "Pre"paration is usually done before the simulation starting time, but this method can be called after some time step proceeded, for example, in case you would need multiple data handling. In this case you must maintain your data memory by yourself.
        /// </summary>
        public abstract void setDataPackArray();

        /// <summary>
        /// Return a boolean value indicating if the sender can provide data from aTFrom to aTTo.
        /// 
        /// This method must be implemented by the sending port object.
        /// The receiving port object invokes this method,for example, when it prepares to compute the time step target time.
        /// </summary>
        /// <param name="aTFrom">The begin time of the required data</param>
        /// <param name="aTTo">The end time of the required data</param>
        public abstract bool canYouGetData(IOhTimePointImmutable aTFrom, IOhTimePointImmutable aTTo);

        /// <param name="aDpArray">Array of ArrayList</param>
        /// <param name="aNumOfDp">array having the number of elements.</param>
        public abstract void getDataPackArray(OhArrayList[] aDpArray, int[] aNumOfDp);

        /// <summary>
        /// Get data pack.
        /// 
        /// This method should be overridden, but the template in this class is defined temporarily.
        /// In general, it will be uneasy that the receive port class has templage method @a getDataPack. So, We do not illustrate the manner how the receive port class has ex-type casting members which can accept any data packs, like Java.lang.Object class.
        /// 
        /// @param[in,out] aFormer earlier data of the pair. (I/O)
        /// @param[in] aDataTime the data must contain this point.
        /// @param[in,out] aLater later data of the pair. (I/O)
        /// @param[in] aMode Select the data which the element needs.
        /// @return a boolean value indicating if the element gets the data or not.
        /// </summary>
        public abstract bool getDataPack(System.Object[] aFormer, OhTimePoint aDataTime, System.Object[] aLater, System.Char aMode);

        /// <summary>
        /// Delete needless data packs in order to reduce data packs for memory conservation.
        /// 
        /// Usually, as a timing of the invocation of this method coincides with the end of simulation,
        /// it should be overridden to clear all the data, die always returns with the message that "this port does not have data pack."
        /// </summary>
        public abstract void reduceDataPackStock();

        #endregion  //method that must be overridden in its sub-class

        #region constructors and superclass method

        /// <summary>
        /// Only passes through to OhObject.init; the name can still be set just once.
        /// </summary>
        public override void init(System.String aPortName, int aPortNum)
        {
            base.init(aPortName, aPortNum);
        }


        /// <summary>
        /// aSr is not used here; subclasses may read extra settings from it.
        /// </summary>
        public virtual void init(System.String aPortName, int aPortNum, OhStreamReader aSr)
        {
            init(aPortName, aPortNum);
        }


        public OhPort()
        {
            _className = "OhPort";
        }


        public OhPort(System.String aPortName, int aPortNumber)
        {
            _className = "OhPort";
            // The class name is set before init, so init errors report "OhPort".
            init(aPortName, aPortNumber);
        }

        #endregion

        #region interface method

        /// <summary>
        /// Set the pointer to the receive port which receiving data from this port.
        /// </summary>
        /// <param name="aSender">pointer to the send port</param>
        public virtual void setSender(OhPort aSender)
        {
            // The base class accepts no sender. The message shows this port and, when given, the
            // sender; the call always throws.
            System.IO.StringWriter sw = new System.IO.StringWriter();
            this.oPrint(sw, " > ");
            if (aSender != null)
                aSender.oPrint(sw, " >   sender > ");
            System.String s = sw.ToString();
            sw.Close();
            throw new OhError("This Port cannot set sender. ", s);
        }


        /// <summary>
        /// The base class accepts no receivers; this always throws. Subclasses that can register
        /// receivers override it.
        /// </summary>
        public virtual void registerReceiver(OhObject aReceiver)
        {
            System.IO.StringWriter sw = new System.IO.StringWriter();
            this.oPrint(sw, " > ");
            if (aReceiver != null)
                aReceiver.oPrint(sw, " >   receiver > ");
            System.String s = sw.ToString();
            sw.Close();
            throw new OhError("This Port cannot register receiver. ", s);
        }


        public virtual void doSwitch()
        {
            throw new OhError("This Port cannot switch. ", this.oPrintString(" > "));
        }


        /// <summary>
        /// Does nothing by default. OhReceivePort sends the call on to its sender.
        /// </summary>
        public virtual void calReq()
        {
        }


        /// <summary>
        /// Return whether the port has data of the parameter time.
        /// 
        /// All data packs that cover the parameter time would be got. If the parameter time is of the middle of
        /// one data period, for example), because the got data pack will contain the period being around the parameter time,
        /// hence this method will return @c true.
        /// However, when the request time is just at the boundary between the two periods, this method will return @c false. 
        /// That is to say, if the pack is not accumulated for the whole period around the time parameter,
        /// this method will return true.
        /// 
        /// @param aT The time to ask the existence of data packs that cover it
        /// @return a boolean value indicating if the port has data or not.
        /// </summary>
        public virtual bool canYouGetData(OhTimePoint aT)
        {
            // A single time is asked as a zero-length range [aT, aT].
            return canYouGetData(aT, aT);
        }


        /// <summary>
        /// Get data pack
        /// 
        /// Get a data pack having the parameter time at the former position,
        /// or a former data pack having not have the parameter time.
        /// 
        /// For example, on the condition that next data pack exists at 3:00 and previous one at 1:00,
        /// At 1:30, the previous data pack(the key data pace existing at 1:00) is gotten,
        /// At 2:30, the later data pack(the key data pack existing at 3:00) is gotten.
        /// Judgement whether next data pack must is to be gotten or not is made according
        /// to some rest time of one data pack period (for undermentioned example, 5 minutes)
        /// from the key data pack position of the next one.
        /// For example, when data pack is gotten every 10 minutes,
        ///  even if the next pack array is at 3:05,
        /// data pack is not created now which is based on the key data at 3:00, but
        /// is created after the pack will be of the key time of 3:05.
        /// 
        /// @param[in,out] aFormer earlier data of the pair. (I/O)
        /// @param[in] aDataTime the data must contain this point.
        /// @return a boolean value indicating if the port got the data pack or not.
        /// </summary>
        public virtual bool getDataPack(System.Object[] aFormer, OhTimePoint aDataTime)
        {
            // A one-slot dummy later array is passed in, since the four-argument form may write
            // into it. Mode 'f' asks for the former pack only.
            System.Object[] dummy = new System.Object[1];
            return getDataPack(aFormer, aDataTime, dummy, 'f');
        }


		/// <summary>
		/// Get data pack
		/// 
		/// Get a data pack having the parameter time at the latter position,
        /// or a latter data pack having not have the parameter time.
        /// 
        /// For example, on the condition that next data pack exists at 3:00 and previous one at 1:00,
        /// At 1:30, the previous data pack(the key data pace existing at 1:00) is gotten,
        /// At 2:30, the later data pack(the key data pack existing at 3:00) is gotten.
        /// Judgement whether new data pack must is to be gotten or not is made according
        /// to some rest time of one data pack period (for undermentioned example, 5 minutes)
        /// from the key data pack position of the past one.
        /// For example, when data pack is gotten every 10 minutes,
        ///  even if the next pack array is at 3:05,
        /// data pack is not created now which is based on the key data at 3:00, but
        /// is created after the pack will be of the key time of 3:05.
        /// 
        /// @param[in] aDataTime the data must contain this point.
        /// @param[in,out] aLater later data of the pair. (I/O)
        /// @return a boolean value indicating if the port got the data pack or not.
		/// </summary>
        public virtual bool getDataPack(OhTimePoint aDataTime, System.Object[] aLater)
        {
            // Mirror of the former-only form: a dummy former array and mode 'l' for the later
            // pack.
            System.Object[] dummy = new System.Object[1];
            return getDataPack(dummy, aDataTime, aLater, 'l');
        }

        #endregion  //interface method

        #region interface method

        /// <summary>
        /// Print the data of this object to the given stream in ASCII code.
        /// 
        /// The descendants may override this, so that the details of the sub-class member should be
        /// described in the body of this method.
        /// 
        /// @param[in] aSw The stream to output all the data
        /// @param[in] aHead The indent for each line
        /// </summary>
        public override void cPrint(System.IO.StreamWriter aSw, System.String aHead)
        {
            base.cPrint(aSw, aHead);
        }


        public virtual void printConnection(System.IO.StreamWriter aSw, System.String aHead)
        {
            oPrint(aSw, aHead);
            aSw.WriteLine(aHead + "    This port is not connected.");
        }

        #endregion  //interface method

        #region static method

        /// <summary>
        /// Create the OhPort instance
        /// This method should be overridden if the data to be sent should be initialized for user defined instances.
        /// </summary>
        /// <param name="aType">the Type of the port object</param>
        /// <returns>the port object</returns>
        public static OhPort create(System.Type aType)
        {
            // aType needs a public parameterless constructor and must be an OhPort subclass;
            // otherwise Activator throws, or the cast fails with InvalidCastException.
            return (OhPort) System.Activator.CreateInstance(aType);
        }

        #endregion static method
    }


    /// <summary>
    /// Template class for receiving port in OHYMOS. This class is abstract class. @if Japanese
    /// オイモスの受信ポートテンプレートのクラス。抽象クラスです。 
    /// オイモスの要素プログラマは、この受信ポートのクラスを継承して送信ポートクラスを作成することになります。
    /// 要素間通信において、実際に用いるデータ形式はさまざまであるが、交わされる情報の内容は、   
    /// 他の要素とマトマッてくれさえすればそれで充分です。
    /// したがって、各受信ポートが送信ポートクラスを継承してある必要はありません。
    /// <br>
    /// 仮にABCReceivePort（受信ポートクラス）が継承するメソッドがあるのなら、OhPort-areYouReady（）、
    ///  OhPort-getSender()、OhPort-calculateTime()、OhPort-setDataPackArray()、OhPort-switchDataPacksArray(），
    /// OhPort-getDataPack()であり、定義してあるべきメソッドはOhPort-setSender(）とOhPort-reduceAllDataPack()だけであるから、
    /// ABCReceivePortクラスが意図している実データの形式になっているだけであれば、受信はできる。
    /// 送信するときは、ABCTransPortクラスのcreateDataPack()とsendDataTransPack()を定義していれば送信ができる。
    /// <br>
    /// ABCTransPortクラスは返事の代わりにだれだれに届いたor間違っていたなどの情報をもらって再送あるいはデバグを
    /// させること可能である。
    /// 
    /// @endif
    /// 
    /// @if English
    /// 
    /// Template class for receiving port in OHYMOS.
    /// This class is abstract class.
    /// The creator of the receiving port class must inherit this class and make a sending port class.
    /// In the interelement communication, the structure (or object class) of the exchanging data packs may vary among them,
    /// but the information content is matter. 
    ///  The condition that the data packs are interchangeable is only that the type name of the data packs is concordance.
    /// So, that is, the concordance of the data class of between the sending port and the receiving port is not necessary.
    /// 
    /// If ABCRecievePort has methods of OhPort-areYouReady（）、OhPort-getSender()、OhPort-calculateTime()、
    /// OhPort-setDataPackArray()、OhPort-switchDataPacksArray()、OhPort-getDataPackender()
    /// and define only methods of OhPort-setSender() and OhPort-reduceAllDataPack(),
    /// ABCReceivePort can receive data pack being an instance of sub-class of the given sub-class template 
    /// (for example  ProbWave-class in Ohymos.Rail) for every data type.
    /// 
    /// Also if ABCTransPOrt has methods of createDataPack() and sendDataTransPack(),
    ///  it can send the data pack to the receiver ABCReceivePort using the same methods.
    /// 
    /// This class of ABCTransPOrt has method to send error or debug information when something wrong, instead of the sending port class.
    /// @endif
    /// </summary>
    public abstract class OhReceivePort : OhPort
    {
        /// <summary>
        /// The pointer to the concordant sending element port.
        /// </summary>
        protected internal OhSenderPort _sender;


        /// <summary>
        /// Restated as abstract so each receive port subclass must give the type name that
        /// setSender compares.
        /// </summary>
        public abstract override System.String DataType
        {
            get;
        }

        public override void init(System.String aPortName, int aPortNum)
        {
            base.init(aPortName, aPortNum);
        }


        public OhReceivePort()
        {
            _sender = null;
            _className = "OhReceivePort";
        }


        public OhReceivePort(System.String aPortName, int aPortNum)
        {
            _sender = null;
            _className = "OhReceivePort";
            init(aPortName, aPortNum);
        }


        /// <summary>
        /// OldestDataTime, NewestDataTime and NumberOfDataPacks are taken from the sender. Before
        /// setSender they throw NullReferenceException; check areYouReady first.
        /// </summary>
        public override IOhTimePointImmutable OldestDataTime
        {
            get
            {
                return _sender.OldestDataTime;
            }
        }


        public override IOhTimePointImmutable NewestDataTime
        {
            get
            {
                return _sender.NewestDataTime;
            }
        }


        public override int NumberOfDataPacks
        {
            get
            {
                return _sender.NumberOfDataPacks;
            }
        }


        public override IOhTimePointImmutable NecessaryTimeFrom
        {
            get
            {
                // Without an owner the required range is open on both sides, from OhTimePointMin
                // to OhTimePointMax. With an owner, that owner must be an OhElement, or the cast
                // throws.
                return (_owner != null) ? ((OhElement) _owner).NecessaryTimeFrom(this) : OhTimePoint.OhTimePointMin;
            }
        }

        public override IOhTimePointImmutable NecessaryTimeTo
        {
            get
            {
                return (_owner != null) ? ((OhElement) _owner).NecessaryTimeTo(this) : OhTimePoint.OhTimePointMax;
            }
        }

        #region interface method

        /// <summary>
        /// A sender can be connected only once. The data type names must be equal as strings, with
        /// a case-sensitive ordinal comparison.
        /// </summary>
        public override void setSender(OhPort aSender)
        {
            if (aSender == null)
            {
                throw new System.ArgumentException("Cannot set \"sender\"." + this.oPrintString(" > "));
            }

            //_sender check
            if (_sender != null)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                _sender.cPrint(sw, " >    connected to  : ");
                aSender.cPrint(sw, " >    connecting to  : ");
                this.oPrint(sw, " > ");
                System.String s = sw.ToString();
                sw.Close();
                throw new OhError("\"sender\" has already been set. Doubly setting?", s);
            }

            //sendDataPackType check
            System.String sendType = aSender.DataType;
            System.String receiveType = DataType;
            if (!sendType.Equals(receiveType))
            {
                throw new OhError("'dataPackType' of this port and \"sendType\"(arg) are different" + NEWLINE + "sendType is " + sendType + " while receiveType is " + receiveType + NEWLINE + aSender.oPrintString(" >    s > ") + this.oPrintString(" > "));
            }
            // The cast needs an OhSenderPort. Another OhPort with a matching type passes the
            // checks above but throws InvalidCastException here.
            _sender = (OhSenderPort) aSender;
        }


        public override void doSwitch()
        {
            // Switching does nothing for a receive port; it overrides the base version, which
            // throws.
            ;
        }

        #endregion  //interface method

        #region override method of superclass

        public override bool areYouReady()
        {
            return (_sender != null) ? true : false;
        }


        /// <summary>
        /// Every call from here down sends its work to the sender, so none may be made before
        /// setSender.
        /// </summary>
        public override void setDataPackArray()
        {
            _sender.setDataPackArray();
        }


        public override bool canYouGetData(IOhTimePointImmutable aTFrom, IOhTimePointImmutable aTTo)
        {
            return _sender.canYouGetData(aTFrom, aTTo);
        }


		public override bool canYouGetData(OhTimePoint aTFromTo)
		{
			return _sender.canYouGetData(aTFromTo, aTFromTo);
		}
		
        public override void getDataPackArray(OhArrayList[] aDpArray, int[] aNumOfDp)
        {
            _sender.getDataPackArray(aDpArray, aNumOfDp);
        }


        public override bool getDataPack(System.Object[] aFormer, OhTimePoint aDataTime, System.Object[] aLater, System.Char aMode)
        {
            return _sender.getDataPack(aFormer, aDataTime, aLater, aMode);
        }


        /// <summary>
        /// Get data pack
        /// 
        /// @param[in,out] aFormer earlier data of the pair. (I/O)
        /// @param[in] aDataTime the data must contain this point.
        /// @param[in,out] aLater later data of the pair. (I/O)
        /// @return a boolean value indicating if the element gets the data or not.
        /// </summary>
        public virtual bool getDataPack(System.Object[] aFormer, OhTimePoint aDataTime, System.Object[] aLater)
        {
            // Mode 'b' asks the sender for both the former and the later pack at once.
            return _sender.getDataPack(aFormer, aDataTime, aLater, 'b');
        }


        public override void calReq()
        {
            _sender.calReq();
        }


        public override void reduceDataPackStock()
        {
            _sender.reduceDataPackStock();
        }

        #endregion override method of superclass

        #region output method

        public override void printConnection(System.IO.StreamWriter aSw, System.String aHead)
        {
            oPrint(aSw, aHead);
            // Not connected yet: only the note is written.
            if (_sender == null)
            {
                aSw.Write(aHead + "\tNot connected." + NEWLINE);
            }
            else // _sender != null
            {
                _sender.oPrint(aSw, aHead + "Connected > ");
            }
        }

        #endregion output method
    }
} //namespace OhymosNet
