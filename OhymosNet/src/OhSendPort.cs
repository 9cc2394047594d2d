using System;
using System.IO;
using System.Collections;

namespace OhymosNet
{
	/// <summary>
	///  Base for all ports for sending data between elements
	/// </summary>
	public abstract class OhSendPort : OhSenderPort
	{
		/// <summary>
		/// Array that keeps DataPack
		/// </summary>
		protected internal OhArrayList _dataPackArray;
		
		/// <summary>
		/// The number of DataPacks the array has
		/// </summary>
		protected internal int _numberOfDataPacks;
		
		/// <summary>
		/// Flag that indicates whether the past data should be kept
		/// </summary>
		protected internal bool _protectPastDataFlag = false;
		
		/// <summary>
		/// Vector that have input/output DataConnectionType
		/// </summary>
		protected internal ArrayList _dctVec;

        /// <summary>
        /// Data Type String. I.e. For double, "double" is returned.
        /// </summary>
        /// <value>The type of the data.</value>
        public abstract override string DataType { get; }

        /// <summary>
        /// Sends st object as a data.
        /// </summary>
        /// <param name="aDstr">A dstr.</param>
        public abstract void sendByString(String aDstr);
		
		/// <summary>
		///  Initialization of this port
		/// </summary>
        /// <param name="aPortName"></param>
        /// <param name="aPortNum"></param>
		public override void init(String aPortName, int aPortNum)
		{
			// Every send port starts with a single broken-line connection type unless a list is
			// passed to the other overload.
			_dctVec = new ArrayList();
			_dctVec.Add(DataConnectionType.BROKENLINE);
			base.init(aPortName, aPortNum);
		}


        /// <summary>
        /// Inits the specified aPortName.
        /// </summary>
        /// <param name="aPortName">A port name.</param>
        /// <param name="aPortNum">A port num.</param>
        /// <param name="aDctVec">A dct vec.</param>
		public virtual void init(String aPortName, int aPortNum, ArrayList aDctVec)
		{
			// The list is stored as given, not copied, so later changes by the caller show through
			// DctVec.
			_dctVec = aDctVec;
			base.init(aPortName, aPortNum);
		}
		
        /// <summary>
        /// Initializes a new instance of the <see cref="OhymosNet.OhSendPort"/> class.
        /// </summary>
		public OhSendPort()
		{
			_dataPackArray = null;
			// -1 means the buffer has not been created yet. doSwitch relies on this value and on
			// the null array to allow only one creation.
			_numberOfDataPacks = - 1;
			
			_className = "OhSendPort";
			_commentString = null;
		}
		
        /// <summary>
        /// Initializes a new instance of the <see cref="OhymosNet.OhSendPort"/> class.
        /// </summary>
        /// <param name="aPortName">A port name.</param>
        /// <param name="aPortNum">A port num.</param>
		public OhSendPort(String aPortName, int aPortNum)
		{
			_dataPackArray = null;
			_numberOfDataPacks = - 1;
			
			_className = "OhSendPort";
			_commentString = null;
			
			_dctVec = new ArrayList();
			_dctVec.Add(DataConnectionType.BROKENLINE);
			
			_objectName = aPortName;
			_objectNumber = aPortNum;
		}
		
        /// <summary>
        /// Initializes a new instance of the <see cref="OhymosNet.OhSendPort"/> class.
        /// </summary>
        /// <param name="aPortName">A port name.</param>
        /// <param name="aPortNum">A port num.</param>
        /// <param name="aDctVec">A dct vec.</param>
		public OhSendPort(String aPortName, int aPortNum, ArrayList aDctVec)
		{
			_dataPackArray = null;
			_numberOfDataPacks = - 1;
			
			_dctVec = aDctVec;
			_className = "OhSendPort";
			_commentString = null;
			
			_objectName = aPortName;
			_objectNumber = aPortNum;
		}

	    /// <summary>
	    /// With an empty buffer this returns the maximum time point and NewestDataTime returns the
	    /// minimum, so a range check against them fails instead of throwing.
	    /// </summary>
	    public override IOhTimePointImmutable OldestDataTime
	    {
	        get
	        {
	            return _numberOfDataPacks > 0 ? ((OhDataPack) _dataPackArray[0]).DataTime : OhTimePoint.OhTimePointMax;
	        }
	    }

	    public override IOhTimePointImmutable NewestDataTime
	    {
            get { return _numberOfDataPacks > 0 ? ((OhDataPack)_dataPackArray[_numberOfDataPacks - 1]).DataTime : OhTimePoint.OhTimePointMin; }
	    }

	    /// <summary>
		/// Number of the data buffer
		/// </summary>
		public override int NumberOfDataPacks
		{
			get
			{
			    return _numberOfDataPacks;
			}
		}

        /// <summary>
        /// Property that sets protect past data flag
        /// </summary>
        /// <value><c>true</c> if protect past data flag; otherwise, <c>false</c>.</value>
		public virtual bool ProtectPastDataFlag
		{
		    set { _protectPastDataFlag = value; }
		}

        /// <summary>
        /// Property that provides the Dct vector
        /// </summary>
        /// <value>The dct vec.</value>
		public override ArrayList DctVec
		{
			get
			{
				return _dctVec;
			}
			set
			{
				_dctVec = value;
			}
		}
		
		/// <summary>
		/// Property that provides the DataPackArray
		/// </summary>
		/// <value>The data pack array.</value>
		public override OhArrayList DataPackArray
		{
			get
			{
				return _dataPackArray;
			}
		}

        /// <summary>
        /// Does the switch.
        /// </summary>
	    public override void doSwitch()
		{
			base.doSwitch();
			
			// Throws if the buffer already exists, so doSwitch may run only once per port unless
			// clearDataPack restores the -1/null state first.
			if (_numberOfDataPacks >= 0 || _dataPackArray != null)
			{
                throw new OhError("Already exists \"_dataPackArray\".", oPrintString(" > "));
			}
			_dataPackArray = new OhArrayList();
			_numberOfDataPacks = 0;
		}
		
		/// <summary>
		/// Test of whether buffer is set
		/// </summary>
		/// <returns></returns>
		public override bool areYouReady()
		{
			if (base.areYouReady())
				return true;
			return false;
		}
		
		/// <summary>
		/// Requests calculating the element to which this port belongs
		/// </summary>
		public override void calReq()
		{
			((OhElement) _owner).calReq();
		}
		
		/// <summary>
		///  Method that registers aDataPack to _dataPackArray
		/// </summary>
		/// <param name="aDataPack"></param>
		public virtual void dataPackStock(OhDataPack aDataPack)
		{
		    // A pack is added only if it is strictly newer than the last one, which keeps the
		    // buffer sorted by time with no duplicates. An equal or older pack is dropped without
		    // notice. For example, with times 10, 20, 30 a new pack at 30 or 25 is ignored.
		    if (_dataPackArray.Count > 0 && aDataPack.DataTime.CompareTo(((OhDataPack)_dataPackArray.LastElement).DataTime) <= 0)
		    {
		        return;
		    }

            _dataPackArray.Add(aDataPack);
			setDataPackArray();
		}


		/// <summary>
		///  Set _dataPackArray
		/// </summary>
		/// <returns></returns>
		public override void setDataPackArray()
		{
			// Keeps the cached count equal to the array length. Every change to the array must be
			// followed by this call, since the lookups read the cached count.
			_numberOfDataPacks = _dataPackArray.Count;
		}
		
		/// <summary>
		/// Test of whether aTFrom-aTTo is stocked
		/// </summary>
		/// <returns></returns>
		public override bool canYouGetData(IOhTimePointImmutable aTFrom, IOhTimePointImmutable aTTo)
		{
            // A count of 0 (empty) or -1 (no buffer yet) both mean no data is available.
            if (_numberOfDataPacks <= 0)
            {
                return false;
            }

            // The whole range must lie inside the buffer: the newest pack must not be earlier than
            // aTTo, and the oldest must not be later than aTFrom. For example, with times 10 to
            // 30, the range 15 to 30 is available but 5 to 20 is not.
            if (((OhDataPack)_dataPackArray[_numberOfDataPacks - 1]).DataTime.CompareTo(aTTo) < 0 ||
                ((OhDataPack)_dataPackArray[0]).DataTime.CompareTo(aTFrom) > 0)
            {
                return false;
            }
			
			return true;
		}
		
		/// <summary>
		/// Method that provides _dataPackArray
		/// </summary>
		/// <returns></returns>
		public override void getDataPackArray(OhArrayList[] aDpArray, int[] aNumOfDp)
		{
            // One-element arrays act as out parameters. The caller receives the live buffer, not a
            // copy.
            aNumOfDp[0] = _numberOfDataPacks;
            aDpArray[0] = _dataPackArray;
        }
		
		/// <summary>
		///  Provides a _dataPack whose time is relevant to the effect of aMode on aDataTime from DataPackArray
		/// </summary>
		/// <param name="aFormer"></param>
		/// <param name="aDataTime"></param>
		/// <param name="aLater"></param>
		/// <param name="aMode"></param>
		/// <returns></returns>
		public override bool getDataPack(Object[] aFormer, OhTimePoint aDataTime, Object[] aLater, char aMode)
		{
			if (_numberOfDataPacks <= 0)
			{
				aFormer[0] = null;
				aLater[0] = null;
				return false;
			}
			
			// The requested time is after the newest pack. Modes 'b' and 'l' need a later pack and
			// fail. Any other mode returns the newest pack as the former pack and succeeds.
			if (((OhDataPack) _dataPackArray[_numberOfDataPacks - 1]).DataTime.CompareTo(aDataTime) < 0)
			{
				aLater[0] = null;
				if (aMode == 'b' || aMode == 'l')
				{
					aFormer[0] = null;
					return false;
				}
				else
				{
					aFormer[0] = _dataPackArray[_numberOfDataPacks - 1];
					return true;
				}
			}
			
			// On an exact match, the former and later results are the same pack.
			if (((OhDataPack) _dataPackArray[_numberOfDataPacks - 1]).DataTime.CompareTo(aDataTime) == 0)
			{
				aFormer[0] = aLater[0] = _dataPackArray[_numberOfDataPacks - 1];
				return true;
			}
			
			// This scans from newest to oldest for the last pack at or before the time. For
			// example, with times 10, 20, 30 and a request for 25, the former pack is 20 and the
			// later pack is 30. A request for 20 returns 20 for both.
			for (int i = _numberOfDataPacks - 2; i >= 0; i--)
			{
				if (((OhDataPack) _dataPackArray[i]).DataTime.CompareTo(aDataTime) <= 0)
				{
					aFormer[0] = _dataPackArray[i];
					aLater[0] = ((OhDataPack)aFormer[0]).DataTime.CompareTo(aDataTime) == 0 ? aFormer[0] : _dataPackArray[i + 1];
					return true;
				}
			}
			
			// The requested time is before the oldest pack. Modes 'b' and 'f' need a former pack
			// and fail. Other modes get the oldest pack as the later pack.
			aFormer[0] = null;
			aLater[0] = _dataPackArray[0];
			if (aMode == 'b' || aMode == 'f')
			{
				aLater[0] = null;
				return false;
			}
			return true;
		}
		
		/// <summary>
		///  Provides a _dataPack whose time is relevant to the effect of BEFORE_AFTER on aDataTime from DataPackArray
		/// </summary>
		/// <param name="aFormer"></param>
		/// <param name="aDataTime"></param>
		/// <param name="aLater"></param>
		/// <returns></returns>
		public virtual bool getDataPack(Object[] aFormer, OhTimePoint aDataTime, Object[] aLater)
		{
			if (_numberOfDataPacks <= 0)
			{
				aFormer[0] = null;
				aLater[0] = null;
				return false;
			}
			
			// This overload always behaves like mode 'b': it succeeds only when the time is
			// bracketed by packs or matches one exactly.
			if (((OhDataPack) _dataPackArray[_numberOfDataPacks - 1]).DataTime.CompareTo(aDataTime) < 0)
			{
				aLater[0] = null;
				aFormer[0] = null;
				return false;
			}
			
			if (((OhDataPack) _dataPackArray[_numberOfDataPacks - 1]).DataTime.CompareTo(aDataTime) == 0)
			{
				aFormer[0] = aLater[0] = _dataPackArray[_numberOfDataPacks - 1];
				return true;
			}
			
			for (int i = _numberOfDataPacks - 2; i >= 0; i--)
			{
                if (((OhDataPack)_dataPackArray[i]).DataTime.CompareTo(aDataTime) <= 0)
                {
                    aFormer[0] = _dataPackArray[i];
                    aLater[0] = ((OhDataPack)aFormer[0]).DataTime.CompareTo(aDataTime) == 0 ? aFormer[0] : _dataPackArray[i + 1];
					return true;
				}
			}
			
			aFormer[0] = null;
			aLater[0] = null;
			return false;
		}
		
		/// <summary>
		///  When _protectPastDataFlag is false, method that reduces _dataPackArray as far as possible.
		/// </summary>
		/// <returns></returns>
		public override void reduceDataPackStock()
		{
			if (_protectPastDataFlag)
				return ;
		    if (_numberOfDataPacks <= 0)
		    {
		        return;
		    }
		    
		    // Packs up to the last one at or before NecessaryTimeFrom are discarded, except that
		    // pack itself, which remains as the former neighbour for interpolation. For example,
		    // with times 10, 20, 30 and tFrom 25, n is 1 and only the pack at 10 is removed.
		    IOhTimePointImmutable tFrom = NecessaryTimeFrom;
            int n;
			
            for (n = _numberOfDataPacks - 1; n >= 0; n--)
            {
                if (((OhDataPack)_dataPackArray[n]).DataTime.CompareTo(tFrom) <= 0)
                {
                    break;
                }
            }
			
		    // A value of 0 means only the first pack is at or before tFrom. A value of -1 means
		    // none is. In both cases nothing is removed.
		    if (n <= 0)
		    {
		        return;
		    }
		    
		    _dataPackArray.removeHeadRange(n);
					
			setDataPackArray();
		}
		
		/// <summary>
		/// Method that forgets old _dataPackArray
		/// </summary>
		/// <param name="aTFrom"></param>
		/// <returns></returns>
		public virtual void forgetDataPackStock(IOhTimePointImmutable aTFrom)
		{
			if (_protectPastDataFlag)
				return ;
			if (_numberOfDataPacks <= 0)
				return ;
			int n;
			
			for (n = _numberOfDataPacks - 1; n >= 0; n--)
			{
				if (((OhDataPack) _dataPackArray[n]).DataTime.CompareTo(aTFrom) <= 0)
				{
					break;
				}
			}
			
			if (n <= 0)
			{
				return ;
			}
			
			// Like reduceDataPackStock, this keeps the pack at index n, which is the newest one
			// not after aTFrom.
			_dataPackArray.removeHeadRange(n);
			setDataPackArray();
		}
		
		/// <summary>
		/// Utility method that clears _dataPackArray
		/// </summary>
		/// <returns></returns>
		public virtual void clearDataPack()
		{
			// This returns the port to its state before doSwitch, so the buffer can be created
			// again.
			_dataPackArray = null;
			_numberOfDataPacks = - 1;
		}
		
		/// <summary>
		/// Method that writes the stocked data packs
		/// </summary>
		/// <param name="aSw"></param>
		/// <returns></returns>
		public virtual void saveSendPortStock(StreamWriter aSw)
		{
		    // The count is taken again from the array so the written header matches the packs that
		    // follow.
		    _numberOfDataPacks = _dataPackArray.Count;
			aSw.Write("(" + _numberOfDataPacks + ") # _numberOfDataPacks" + OhObject.NEWLINE);
            if (_numberOfDataPacks <= 0)
            {
                return;
            }
            for (int j = 0; j < _numberOfDataPacks; j++)
            {
                aSw.Write(OhObject.NEWLINE);
                ((OhDataPack)_dataPackArray[j]).dpack2File(aSw);
            }
		}
	}
}
