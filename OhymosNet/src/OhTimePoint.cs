using System;
using System.Text;


namespace OhymosNet
{
    /// <summary>
    /// OhTimePoint : Time represented in year, second, & frac second
    /// 
    /// ± (10000 years) is valid data.
    ///
    /// OhTimePoint( 0, ...) is reserved. year==0 indicates the data time is not given.
    /// </summary>
    public class OhTimePoint : System.ICloneable, System.IComparable, IOhTimePointImmutable
    {
        /// <summary>
        /// Days per month for a common year; nDay[0] is January. Used by the calendar constructors
        /// and toCalendarArray to step through months.
        /// </summary>
        protected internal static int[] nDay = { 31,28,31, 30,31,30, 31,31,30, 31,30,31 };
        /// <summary>
        /// Days per month for a leap year; it differs from nDay only in February (29).
        /// </summary>
        protected internal static int[] lDay = { 31,29,31, 30,31,30, 31,31,30, 31,30,31 };

        /// <summary>
        /// Indexes into the array returned by toCalendarArray: [0]=year, [1]=month, [2]=day,
        /// [3]=hour, [4]=minute, [5]=second.
        /// </summary>
        public const int YEAR = 0;
        public const int MONTH = 1;
        public const int DAY = 2;
        public const int HOUR = 3;
        public const int MINUTE = 4;
        public const int SECOND = 5;

        /// <summary>
        /// Year of the data
        /// </summary>
        protected internal int _year;

        /// <summary>
        /// Second of data in a year
        /// </summary>
        protected internal long _tsec;

        /// <summary>
        /// Decimal fraction of a second
        /// </summary>
        protected internal double _frac;

        /// <summary>
        /// Duration of the year of _year [sec]
        /// </summary>
        protected internal long _oneYearInSec;

        /// <summary>
        /// Constructor
        /// </summary>
        public OhTimePoint()
        {
            _year = 0;
            _tsec = 0;
            _frac = 0;
            // Year 0 marks "time not given" and gets the 366-day length, so any tsec a leap year
            // allows is accepted.
            _oneYearInSec = 31622400; // 365 + 1.0 day (Modified Julian Calendar)
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aYear">year</param>
        /// <param name="aTsec">second in a year</param>
        public OhTimePoint(int aYear, long aTsec)
        {
            _year = aYear;
            // Year 0 skips isLeapYear and always gets 31622400 seconds (366 days), as in the
            // default constructor.
            if (_year == 0)
            {
                _oneYearInSec = 31622400; // 365 + 1.0 day (Modified Julian Calendar)
            }
            else
            {
                _oneYearInSec = 31536000; // 365 day
                if (isLeapYear(_year))
                    _oneYearInSec = 31622400; // 366 day
            }
            // tsec must lie in [0, _oneYearInSec); e.g. in a common year 31536000 is rejected, and
            // the time has to be given as the next year with tsec 0.
            if (aTsec < 0 || aTsec >= _oneYearInSec)
            {
                throw new System.ArgumentException("illegal aTsec");
            }
            _tsec = aTsec;
            _frac = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aYear">year</param>
        /// <param name="aTsec">second in a year</param>
        /// <param name="aFrac">decimal fraction of a second</param>
        public OhTimePoint(int aYear, long aTsec, double aFrac)
        {
            _year = aYear;
            if (_year == 0)
            {
                _oneYearInSec = 31622400; // 365 + 1.0 day (Modified Julian Calendar)
            }
            else
            {
                _oneYearInSec = 31536000; // 365 day
                if (isLeapYear(_year))
                    _oneYearInSec = 31622400; // 366 day
            }

            if (aTsec < 0 || aTsec >= _oneYearInSec)
            {
                throw new System.ArgumentException("illegal aTsec");
            }
            _tsec = aTsec;
            // aFrac is stored unchecked, unlike the Frac setter, which demands [-0.5, 0.5).
            _frac = aFrac;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aYear">year</param>
        /// <param name="aMonth">1..12</param>
        /// <param name="aDay">1..31</param>
        /// <param name="aHour">0..23</param>
        /// <param name="aMin">0..59</param>
        /// <param name="aSec">0..59</param>
        public OhTimePoint(int aYear, int aMonth, int aDay, int aHour, int aMin, int aSec)
        {
            _year = aYear;
            // Here year 0 goes through isLeapYear, and 0 % 400 == 0 makes it leap, so its length
            // matches the one the other constructors use for year 0.
            bool leapYear = isLeapYear(aYear);
            _oneYearInSec = 31536000; // 365 day
            if (leapYear)
                _oneYearInSec += 86400; // 366 day
            _tsec = 0;
            if (aMonth < 1 || aMonth > 12)
            {
                throw new System.ArgumentException("illegal aMonth");
            }
            // Adds whole seconds of every month before aMonth; e.g. March 1 of a common year
            // starts at (31 + 28) * 86400 = 5097600.
            for (int i = 0; i < aMonth - 1; i++)
            {
                _tsec += ((leapYear) ? lDay[i] : nDay[i]) * 86400;
            }
            // The day limit follows the month and leap year, so February 29 is rejected in a
            // common year.
            if (aDay < 1 || aDay > ((leapYear) ? lDay[aMonth - 1] : nDay[aMonth - 1]))
            {
                throw new System.ArgumentException("illegal aDay");
            }
            // All terms are int products; the largest, 30 * 86400 = 2592000, fits easily before it
            // is added to the long _tsec.
            _tsec += (aDay - 1) * 86400;
            if (aHour < 0 || aHour >= 24)
            {
                throw new System.ArgumentException("illegal aHour");
            }
            _tsec += aHour * 3600;
            if (aMin < 0 || aMin >= 60)
            {
                throw new System.ArgumentException("illegal aMin");
            }
            _tsec += aMin * 60;
            if (aSec < 0 || aSec >= 60)
            {
                throw new System.ArgumentException("illegal aSec");
            }
            _tsec += aSec;
            _frac = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aYear">year</param>
        /// <param name="aMonth">1..12</param>
        /// <param name="aDay">1..31</param>
        /// <param name="aHour">0..23</param>
        /// <param name="aMin">0..59</param>
        /// <param name="aSec">0..59</param>
        /// <param name="aFrac">decimal fraction of a second</param>
        public OhTimePoint(int aYear, int aMonth, int aDay, int aHour, int aMin, int aSec, double aFrac)
        {
            _year = aYear;
            // Same calculation as the constructor without aFrac; only the stored fraction differs.
            bool leapYear = isLeapYear(aYear);
            _oneYearInSec = 31536000; // 365 day
            if (leapYear)
                _oneYearInSec += 86400; // 366 day
            _tsec = 0;
            if (aMonth < 1 || aMonth > 12)
            {
                throw new System.ArgumentException("illegal aMonth");
            }
            for (int i = 0; i < aMonth - 1; i++)
            {
                _tsec += ((leapYear) ? lDay[i] : nDay[i]) * 86400;
            }
            if (aDay < 1 || aDay > ((leapYear) ? lDay[aMonth - 1] : nDay[aMonth - 1]))
            {
                throw new System.ArgumentException("illegal aDay");
            }
            _tsec += (aDay - 1) * 86400;
            if (aHour < 0 || aHour >= 24)
            {
                throw new System.ArgumentException("illegal aHour");
            }
            _tsec += aHour * 3600;
            if (aMin < 0 || aMin >= 60)
            {
                throw new System.ArgumentException("illegal aMin");
            }
            _tsec += aMin * 60;
            if (aSec < 0 || aSec >= 60)
            {
                throw new System.ArgumentException("illegal aSec");
            }
            _tsec += aSec;
            // aFrac is stored unchecked; with no later adjustment, a value of 1.0 or more stays as
            // it is.
            _frac = aFrac;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="tp">time point to copy</param>
        public OhTimePoint(IOhTimePointImmutable tp)
        {
            _year = tp.Year;
            _tsec = tp.Tsec;
            _frac = tp.Frac;
            // The year length is copied instead of recalculated, so a year-0 source keeps its
            // 366-day length.
            _oneYearInSec = tp.OneYearInSec;
        }

        /// <summary>
        /// year
        /// </summary>
        public int Year
        {
            get
            {
                return _year;
            }
            set
            {
				// -1 is accepted because OhTimePointMin uses year -1.
				if (value < -1)
					throw new System.ArgumentException("illegal value");
                _year = value;
                // Setting Year resets _tsec and _frac to zero, so the time point moves to the
                // start of the new year. Set Tsec and Frac after Year, not before.
                _oneYearInSec = 31536000; // 365 day
                if (isLeapYear(_year))
                    _oneYearInSec += 86400; // 366 day
                _tsec = 0;
                _frac = 0;
				
            }
		}


        /// <summary>
        /// second of the year
        /// </summary>
        public long Tsec
        {
            get
            {
                return _tsec;
            }

			set
			{
				// Unlike the constructors, this accepts value == _oneYearInSec, one second past
				// the last second of the year.
				if (value < 0 || value > _oneYearInSec)
				    throw new System.ArgumentException("illegal value");
				_tsec = value;
			}
		}


		/// <summary>
		/// decimal fraction of a second
		/// </summary>
		public double Frac
		{
			get
			{
				return _frac;
			}

			set
			{
				// Frac is kept in [-0.5, 0.5): add(IOhTimeImmutable) rounds the summed fraction to
				// the nearest whole second and keeps the rest here.
				if (value < -0.5 || value >= 0.5)
					throw new System.ArgumentException("illegal value");
				_frac = value;
			}

		}


        /// <summary>
        /// Duration of the year [sec]
        /// </summary>
		public long OneYearInSec
		{
			get
			{
				return _oneYearInSec;
			}
		}


		/// <summary>
		/// Clone. Create a new OhTimePoint object which has the same value as itself.
		/// </summary>
		public object Clone()
		{
			// Goes through the checking constructor, so Clone throws if _tsec is outside the year
			// range the year allows.
			return new OhTimePoint(_year, _tsec, _frac);
		}


		/// <summary>
		/// Copy the value of tp
		/// </summary>
		/// <param name="tp">time point to copy</param>
		public virtual void copy(IOhTimePointImmutable tp)
		{
			_year        = tp.Year;
			_tsec        = tp.Tsec;
			_frac        = tp.Frac;
			_oneYearInSec = tp.OneYearInSec;
		}


		/// <summary>
		/// Any IOhTimePointImmutable is compared by its year, second and fraction. _oneYearInSec
		/// takes no part in equality.
		/// </summary>
		public override bool Equals(System.Object arg)
		{
			if (arg == null || ! (arg is IOhTimePointImmutable))
				return false;
			if (_year == ((IOhTimePointImmutable)arg).Year &&
				_tsec == ((IOhTimePointImmutable)arg).Tsec &&
				_frac == ((IOhTimePointImmutable)arg).Frac)
				return true;
			else
				return false;
		}


        /// <summary>
        /// Same as Equals, but the fractions need only differ by less than anEps. Year and second
        /// must match exactly.
        /// </summary>
        public bool equals(System.Object anObj, double anEps)
        {
            if (anObj == null || !(anObj is IOhTimePointImmutable))
                return false;
            if (_year == ((IOhTimePointImmutable)anObj).Year &&
                _tsec == ((IOhTimePointImmutable)anObj).Tsec &&
                System.Math.Abs(((IOhTimePointImmutable)anObj).Frac - _frac) < anEps)
                return true;
            else
                return false;
        }


		/// <summary>
		/// Gregorian rule: every 4th year, except centuries not divisible by 400; e.g. 1900 is not
		/// leap and 2000 is. Negative years follow the same remainder rules.
		/// </summary>
		public static bool isLeapYear(int aYear)
		{
			if (aYear % 4 != 0)
				return false;
			else if (aYear % 100 != 0)
				return true;
			else if (aYear % 400 != 0)
				return false;
			else
				return true;
		}


		/// <summary>
		/// Splits the year and seconds into {year, month, day, hour, minute, second}. _frac is left
		/// out.
		/// </summary>
		public virtual int[] toCalendarArray()
		{
			int[] ts = new int[6];

			int yy = _year;
			int mm = 1; // 1 origin;
			int dd = 1; // 1 origin;
			int hh = 0;
			int nn = 0;
			int ss = 0;
			// Cast to int: _tsec stays under 31622400 when the class keeps its range, which fits
			// in an int.
			int tsec = (int)_tsec;
			int sec;
			bool leapYear;

			// Moves into the next year while tsec is at least a full year. This only happens when
			// tsec equals the year length, which the Tsec setter allows.
			while (true)
			{
				leapYear = isLeapYear(yy);
				sec = 365 * 86400;
				if (leapYear)
				{
					sec += 1 * 86400;
				}
				if (tsec < sec)
				{
					break;
				}
				yy += 1;
				tsec -= sec;
			}

			while (true)
			{
				// Takes away whole months until the rest falls inside month mm; leapYear comes
				// from the final pass of the year loop.
				long secInMonth = ((leapYear) ? lDay [mm-1] : nDay [mm-1]) * 86400;
				if (tsec < secInMonth)
				{
				    break;
				}
				mm += 1;
				tsec = (int) (tsec - secInMonth);
			}

			// Example: the rest 200000 gives day 200000 / 86400 + 1 = 3, then 26800 s = 7 h, 26
			// min, 40 s.
			dd = tsec / 86400 + 1;
			tsec -= (dd - 1) * 86400;
			hh = tsec / 3600;
			tsec -= hh * 3600;
			nn = tsec / 60;
			tsec -= nn * 60;
			ss = tsec;

			ts [YEAR] = yy;
			ts [MONTH] = mm;
			ts [DAY] = dd;
			ts [HOUR] = hh;
			ts [MINUTE] = nn;
			ts [SECOND] = ss;

			return ts;
		}


		/// <param name="arg">OhTimePoint</param>
		public virtual int CompareTo(System.Object arg)
		{
			// The cast needs an OhTimePoint; any other IComparable argument throws
			// InvalidCastException.
			OhTimePoint datump = (OhTimePoint)arg;
			if (_year > datump._year)
				return 1;
			else if (_year < datump._year)
				return -1;
			else if (_tsec > datump._tsec)
				return 1;
			else if (_tsec < datump._tsec)
				return -1;
			else if (_frac > datump._frac)
				return 1;
			else if (_frac < datump._frac)
				return -1;
			else
				return 0;
		}


		/// <summary>
		/// Order: year first, then second in the year, then fraction. Two points are equal only if
		/// all three match.
		/// </summary>
		public int CompareTo(IOhTimePointImmutable arg)
		{
			if (_year > arg.Year)
				return 1;
			else if (_year < arg.Year)
				return -1;
			else if (_tsec > arg.Tsec)
				return 1;
			else if (_tsec < arg.Tsec)
				return -1;
			else if (_frac > arg.Frac)
				return 1;
			else if (_frac < arg.Frac)
				return -1;
			else
				return 0;
		}


		/// <summary>
		/// Moves the time by whole seconds and carries over year boundaries, recalculating each
		/// year's length; _frac is unchanged.
		/// </summary>
		public void add(long timeSec)
		{
			if (timeSec >= 0)
			{
				_tsec += timeSec;
				// Loops because one add can cross several years.
				while (_tsec >= _oneYearInSec)
				{
					_tsec -= _oneYearInSec;
					_year++; //always positive
					_oneYearInSec = 31536000; // 365 day
					if (isLeapYear(_year))
						_oneYearInSec = 31622400; // 366 day
				}
			}
			else      //we can assume that (tsec < 0)
			{
				_tsec += timeSec;
				// Going backward uses the length of the year just entered; e.g. 5 seconds before
				// tsec 0 in 2001 gives 2000 with tsec 31622395.
				while (_tsec < 0)
				{
					_year--;
					_oneYearInSec = 31536000; // 365 day
					if (isLeapYear(_year))
						_oneYearInSec = 31622400; // 366 day
					_tsec += _oneYearInSec;
				}
			}
		}


		public void add(IOhTimeImmutable time)
		{
            // The fractions are added and rounded to the nearest second, so _frac stays in [-0.5,
            // 0.5]; e.g. 0.3 + 0.4 = 0.7 gives fs = 1 and frac -0.3. Math.Round uses banker's
            // rounding, so exactly 0.5 gives 0 and frac stays 0.5.
            double f = _frac + time.Frac;
            long fs = (long)System.Math.Round(f);
            _frac = f - fs;
            // The rounded carry is added to the whole seconds before year wrapping, so one pass
            // handles both.
            long sec = time.Sec + fs;
			if (sec >= 0)
			{
				_tsec += sec;
				while (_tsec >= _oneYearInSec)
				{
					_tsec -= _oneYearInSec;
					_year++; //always positive
					_oneYearInSec = 31536000; // 365 day
					if (isLeapYear(_year))
						_oneYearInSec = 31622400; // 366 day
				}
			}
			else
			{
				_tsec += sec;
				while (_tsec < 0)
				{
					_year--;
					_oneYearInSec = 31536000; // 365 day
					if (isLeapYear(_year))
						_oneYearInSec = 31622400; // 366 day
					_tsec += _oneYearInSec;
				}
			}
		}


		/// <summary>
		/// Works on a copy, so aTp is never changed. The copy goes through the checking
		/// constructor.
		/// </summary>
		public static OhTimePoint add(IOhTimePointImmutable aTp, IOhTimeImmutable aTime)
		{
			OhTimePoint t = new OhTimePoint(aTp.Year, aTp.Tsec, aTp.Frac);
			t.add(aTime);
			return t;
		}


		/// <summary>
		/// Subtract @a aLongTime from this
		/// </summary>
		/// <param name="aLongTime"></param>
		public void sub(long aLongTime)
		{
			add(-aLongTime);
		}


		/// <summary>
		/// Subtract @a aTime from this
		/// </summary>
		/// <param name="aTime"></param>
		public void sub(IOhTimeImmutable aTime)
		{
			// Negates both parts and lets adjust normalize them before adding.
			OhTime t = new OhTime(-aTime.Sec, -aTime.Frac);
			t.adjust();
			add(t);
		}


		/// <summary>
		/// aTp から aTime 引く
		/// </summary>
		/// <param name="aTp"></param>
		/// <param name="aTime"></param>
		public static OhTimePoint sub(IOhTimePointImmutable aTp, IOhTimeImmutable aTime)
		{
			OhTimePoint t = new OhTimePoint(aTp.Year, aTp.Tsec, aTp.Frac);
			t.sub(aTime);
			return t;
		}


		/// <summary>
		/// aT から bT を引く
		/// </summary>
		/// <param name="aT"></param>
		/// <param name="bT"></param>
		public static OhTime sub(IOhTimePointImmutable aT, IOhTimePointImmutable bT)
		{
			// The difference is built from whole years plus the difference of the seconds in the
			// year; the fractions are added last.
			long sec = 0;
			int ayear = aT.Year;
			long atsec   = aT.Tsec;
			int byear = bT.Year;
			long btsec   = bT.Tsec;

			if (ayear == byear)
			{
				// Within one year the seconds and the fraction difference below are both signed.
				sec = atsec - btsec;
			}
			else if (ayear < byear)
			{
				// ayear < byear gives a negative time aT - bT. E.g. aT = 2000 s0 and bT = 2001 s0
				// gives -31622400.
				for (int i = ayear; i < byear; i++)
				{
					if (isLeapYear(i))
						sec += 31622400; // 366 day
					else
						sec += 31536000; // 365 day
				}
				sec = atsec - btsec - sec;
			}
			else // ayear > byear
			{
				for (int i = byear; i < ayear; i++)
				{
					if (isLeapYear(i))
						sec += 31622400; // 366 day
					else
						sec += 31536000; // 365 day
				}
				// ayear > byear gives the positive time aT - bT.
				sec = sec - btsec + atsec;
			}

			double f = aT.Frac - bT.Frac;

			// adjust combines the whole seconds with the signed fraction difference into one
			// OhTime.
			OhTime oht = OhTime.adjust(sec, f);

			return oht;
		}
        
		
		/// <summary>
		/// (aT - 指定した OhTimePoint) を OhTime で返す。
		/// </summary>
		/// <param name="aT"></param>
		public OhTime sub(IOhTimePointImmutable aT)
		{
			// Same steps as the static sub(aT, bT), with this point as aT. It is negative when this
			// point is the earlier one.
			long sec = 0;
			int ayear = aT.Year;
			long atsec   = aT.Tsec;

			if (_year == ayear)
			{
				sec = _tsec - atsec;
			}
			else if (_year < ayear)
			{
				for (int i = _year; i < ayear; i++)
				{
					if (isLeapYear(i))
						sec += 31622400; // 366 day
					else
						sec += 31536000; // 365 day
				}
				sec = _tsec - atsec - sec;
			}
			else // _year > ayear
			{
				for (int i = ayear; i < _year; i++)
				{
					if (isLeapYear(i))
						sec += 31622400; // 366 day
					else
						sec += 31536000; // 365 day
				}
				sec = sec - atsec + _tsec;
			}

			double f = _frac - aT.Frac;

			OhTime oht = OhTime.adjust(sec, f);

			return oht;
		}


		/// <summary>
		/// (Tpa - Tpb) の絶対値を eps と、比較する。 eps より大きければ +1, 0 で等しく, それ以下であれば -1 を返す。
		/// </summary>
		/// <param name="aTpa"></param>
		/// <param name="aTpb"></param>
		/// <param name="aEps"></param>
		public static int compare(IOhTimePointImmutable aTpa, IOhTimePointImmutable aTpb, double aEps)
		{
			// The Clone call needs aTpa.Clone() to give back an OhTimePoint. Working on the clone
			// keeps aTpa unchanged.
			OhTimePoint tpt = (OhTimePoint) aTpa.Clone();
			OhTime t = tpt.sub(aTpb);
			double f = t.toDouble();
			if (f > aEps)
			    return 1;
			else if (f < - aEps)
			    return -1;

			return 0;
		}


		public override string ToString()
		{
            StringBuilder sb = new StringBuilder("");

			sb.Append(_year).Append(" ").Append(_tsec);
			sb.Append(" ").Append(_frac);

			return sb.ToString();
		}


		/// <summary>
		/// System.DateTime takes only years 1 to 9999, so year 0, -1 and 10000 (ZERO,
		/// OhTimePointMin, OhTimePointMax) throw ArgumentOutOfRangeException here.
		/// </summary>
		public virtual String toCalendarString()
		{
			int[] ts = toCalendarArray();
			System.DateTime dt = new System.DateTime(ts[YEAR], ts[MONTH], ts[DAY], ts[HOUR], ts[MINUTE], ts[SECOND]);
			return dt.ToString("yyyyMMddHHmmss") + " " + _frac;
		}

        #region static immutable object representing a "negative" infinite time
        /// <summary>
        /// A constant object representing a "min" time.
        /// This is quite "new"!!!
        /// </summary>
        /// <remarks>
        /// e.g, minimum time given by the "NewestDataTime" of a receive port.
        /// </remarks>
        public static readonly OhTimePoint OhTimePointMin = new OhTimePoint(-1, 0);
        #endregion

        #region static immutable object representing a "positive" infinite time
        /// <summary>
        /// A constant object representing a "max" time.
        /// This is quite "new"!!!
        /// </summary>
        /// <remarks>
        /// e.g, maximum time given by the "OldestDataTime" of a receive port.
        /// </remarks>
        public static readonly OhTimePoint OhTimePointMax = new OhTimePoint(10000, 0);
        #endregion  //Property Max

        #region ZERO time point
        /// <summary>
        /// A constant object representing a ZERO time.
        /// This is quite "new"!!!
        /// </summary>
        /// <remarks>
        /// e.g, time origin of "TimeGrid" of a element.
        /// </remarks>
        public static readonly OhTimePoint ZERO = new OhTimePoint(0, 0, 0);
        #endregion

	} //class OhTimePoint
} //namespace OhymosNet
