using System;
using System.Text; // for method ToString()
using System.Globalization; // for method ToString()

namespace OhymosNet
{
	/// <summary>
	/// Implementation of OHyMoS time class.
	/// Time is represented by long-integer and double.
	/// </summary>
	public class OhTime: ICloneable, IOhTimeImmutable
	{
		/// <summary>
		/// long class member  _sec.
		/// </summary>
		private long _sec;

		/// <summary>
		/// double class member  _frac. it is between +0.5 and -0.5. usually see, it is between 0.0 and +0.5
		/// </summary>
		private double _frac;


		/// <summary>
		// Delete the time difference smaller than NEGLIGIBLY_SMALL_TIME
		// Current value is 0.0001. This library is designed as hydrological models,
		// and it is considered NEGLIGIBLY_SMALL_TIME must be shorter than 1.0 second that is the minimum "strange" value.
		/// </summary>
		public static readonly double NEGLIGIBLY_SMALL_TIME = 0.0001;


		/// <summary>
		/// class instance time zero.
		/// </summary>
		public static OhTime ZERO = new OhTime(0L, 0);


		///<summary>
		/// First constructor. Sets initially time zero.
		///</summary>
		public OhTime()
		{
			_sec = 0;
			_frac = 0;
		}
		
		///<summary>
		/// Second constructor. Sets a specified time.
		///</summary>
		///<param name="aSec">Second in long integer.</param>
		///<param name="aFrac">Second in follows the decimal point.</param>
		public OhTime(long aSec, double aFrac)
		{
			_sec = aSec;
			_frac = aFrac;

			// To make the difference of _frac smaller than 0.5;
			long sec = (long)System.Math.Round(_frac);
			_sec += sec;
			_frac -= sec;
		}

		///<summary>
		/// Third constructor.<br>
		/// </summary>
		///<param name="aTime">Given time.</param>
		public OhTime(IOhTimeImmutable aTime)
		{
			// Copies the parts unchanged, so an unnormalized _frac stays as it is.
			_sec = aTime.Sec;
			_frac = aTime.Frac;
		}
		///<summary>
		/// 
		/// Fourth constructor.
		///
		/// Time is defined as relative time from time zero, and the value is represented
		/// by long-integer and double.
		///</summary>
		///<param name="aTime">time.</param>
		public OhTime(double aTime)
		{
			// Example: 3.7 is stored as _sec=4 and _frac=-0.3.
			_sec = (long)System.Math.Round(aTime);
			_frac = aTime - _sec;
		}

		///<summary>
		/// Second count.
		///</summary>
		public long Sec 
		{
			set 
			{
				// Setting Sec or Frac directly skips normalization, so call adjust() afterward if
				// _frac may leave [-0.5, 0.5].
				_sec = value;
			}
			get 
			{
				return _sec;
			}
		} // end of Sec

		///<summary>
		/// Values smaller than a second.
		///</summary>
		public double Frac 
		{
			set 
			{
				_frac = value;
			}
			get 
			{
				return _frac;
			}
		} // end of Frac

		///<summary>
		// Adjusts _sec and _frac so that _frac becomes smallar than 0.5 .
		///</summary>
		public void adjust()
		{
			// Example: _frac=1.2 rounds to 1, giving _sec+1 and _frac=0.2.
			long sec = (long)System.Math.Round(_frac);
			_sec += sec;
			_frac = _frac - sec;
		}
	
		///<summary>
		/// Adjusts the value. To make the fraction part smaller than 0.5 .
		///</summary>
		///<param name="aSec">second.</param>
		///<param name="aFrac">Fraction.</param>
		///<returns>An OhTime type variable for adjusted time.</returns>
		public static OhTime adjust(long aSec, double aFrac)
		{
			return new OhTime(aSec, aFrac);
		}
	
		///<summary>
		/// Addition.
		///</summary>
		///<param name="aTime">An Addend to be added to this time.</param>
		public void add(double aTime)
		{
			// separate integer part and fractional part in the aTime, the added.
			long aSec = (long)System.Math.Round(aTime);
			double aFrac = aTime - aSec;

			_sec += aSec;
			_frac += aFrac;
			adjust();
		}
		
		///<summary>
		/// Addition. To add OhTime.
		///</summary>
		///<param name="aT">An OhTime type value added to this time.</param>
		public void add(OhTime aT)
		{ 
			_sec += aT.Sec;
			_frac += aT.Frac;
			adjust();
		}
		
		///<summary>
		/// Addition.
		///</summary>
		///<param name="aSec">Second added to this time.</param>
		///<param name="aFrac">Fraction added to this time.</param>
		public void add(long aSec, double aFrac) 
		{
			_sec += aSec;
			_frac += aFrac;
			adjust();
		}

		///<summary>
		/// Addition.
		///</summary>
		///<param name="aTa">Variable to be added.</param>
		///<param name="aTb">Variable to add.</param>
		///<returns>Added result of type OhTime.</returns>
		public static OhTime add(OhTime aTa, OhTime aTb)
		{
			long sec = aTa.Sec + aTb.Sec;
			double frac = aTa.Frac + aTb.Frac;
			return adjust(sec, frac);
		}
		
		///<summary>
		/// Subtraction.
		///</summary>
		///<param name="aTime">Subtrahend.</param>
		public void sub(double aTime)
		{
			// separate integer part and fractional part in the aTime, Subtrahend.
			long aSec = (long)System.Math.Round(aTime);
			double aFrac = aTime - aSec;

			_sec -= aSec;
			_frac -= aFrac;
			adjust();
		}
		
		///<summary>
		/// Subtraction. To subtract OhTime.
		///</summary>
		///<param name="aT">Subtrahend.</param>
		public void sub(OhTime aT)
		{ 
			_sec -= aT.Sec;
			_frac -= aT.Frac;
			adjust();
		}
		
		///<summary>
		/// Subtraction.
		///</summary>
		///<param name="aTa">Minuend.</param>
		///<param name="aTb">Subtrahend.</param>
		///<returns>Subtraction result of type OhTime.</returns>
		public static OhTime sub(OhTime aTa, OhTime aTb)
		{
			long sec = aTa.Sec - aTb.Sec;
			double frac = aTa.Frac - aTb.Frac;
			return OhTime.adjust(sec, frac);
		}
		
		///<summary>
		/// Multiplication.
		///</summary>
		///<param name="aI">Multiplier</param>
		public void mul(int aI)
		{ 
			// _sec*aI can overflow a long without any check.
			_sec *= aI;
			_frac *= aI;
			adjust();
		}
		
		///<summary>
		/// Multiplication.
		///</summary>
		///<param name="aTime">Multiplicand</param>
		///<param name="aI">Multiplier</param>
		///<returns>Multiplication result of type OhTime.</returns>
		public static OhTime mul(OhTime aTime, int aI)
		{ 
			long sec = aTime.Sec * aI;
			double frac = aTime.Frac * aI;
			return OhTime.adjust(sec, frac);
		}
		
		///<summary>
		/// Copy to the member variables.
		///</summary>
		///<param name="aTime">Variable to be copied.</param>
		public void copy(IOhTimeImmutable aTime)
		{
			_sec = aTime.Sec;
			_frac = aTime.Frac;
		}

		///<summary>
		// Converts a member varialbe of type OhTime to a type double.
		///</summary>
		///<returns>OhTime value converted to  a type double.</returns>
		public double toDouble()
		{
			// Large _sec values lose sub-second precision when combined into one double.
			return _frac + _sec;
		}
		///<summary>
		/// Default Object method ToString() is overrided.
		///</summary>
		///<returns>Converted string</returns>
		public override String ToString()
		{
			return _sec.ToString()+ " " + _frac.ToString();
		}
		///<summary>
		/// Implements IClonable interface.
		/// Default method Object.MemberwiseClone is used.
		///</summary>
		///<returns>Cloned variable of type OhTime</returns>
		public Object Clone()
		{
			try {
				return MemberwiseClone();
			} catch (Exception cnse) {
				// Can't happen.
				throw new ApplicationException ("This should never happen!");
			}
		}

		public override bool Equals(object anObj)
		{
			if ( anObj != null && anObj is IOhTimeImmutable) {
				// Exact comparison of both parts. Differently normalized values with the same
				// total compare unequal.
				if ( ( (IOhTimeImmutable)anObj).Sec == this._sec && ( (IOhTimeImmutable)anObj).Frac == this._frac ) 
					return true;
			}
			return false;
		}

		/// <summary>
		/// Equal values give equal hash codes, as Equals needs in a hashed collection.
		/// </summary>
		public override int GetHashCode()
		{
			return _sec.GetHashCode() ^ _frac.GetHashCode();
		}

		public bool equals(object anObj, double anEps)
		{
			if ( anObj != null && anObj is IOhTimeImmutable) {
				// Only the fractional parts get the tolerance, so the second counts must match
				// exactly.
				if ( ( (IOhTimeImmutable)anObj).Sec == this._sec && 
					System.Math.Abs(((IOhTimeImmutable)anObj).Frac - this._frac) < anEps ) 
					return true;
			}
			return false;
		}

	} // end of OhTime class
} // end of namespace
