/*
 * A receive port for long values that answers queries against its list of data packs, fetched
 * through getDataPackArray: point values, integrals over a span, exact pulse lookups and means.
 * Each query locates times by binary search, so the packs must be in ascending time order. The
 * connection type, read from the first element of the passed list, selects linear interpolation,
 * step (value of the next sample) or pulse (nonzero only at sample times). Overloads without that
 * list always interpolate linearly. getMeanData builds on getDataSum and getData, and setData
 * wraps getData.
 */
using System;
using System.Collections;

namespace OhymosNet
{
	public class OhReceiveLong:OhReceivePort
	{
		/// <summary>
		/// Only forwards to the base port.
		/// </summary>
		public override void init(string aPortName, int aPortNum)
		{
			base.init(aPortName, aPortNum);
		}

		public OhReceiveLong() : base()
		{
			_className = "OhReceiveLong";
		}

		public OhReceiveLong(string aPortName, int aPortNumber) : base(aPortName,
				aPortNumber)
		{
			_className = "OhReceiveLong";
		}

		public override string DataType
		{
			get
			{
				return "long";
			}
		}

		//*************************************************************************Data

		public long getData(OhTimePoint aT, ArrayList aDctVec)
		{
			// Returns the value at aT under the connection type in aDctVec[0]. aDctVec must be
			// non-empty and hold a DataConnectionType, and an empty pack list throws OhError.
			long mData = 0;
			OhArrayList dpack_array = null;
			int dpack_num = 0;
			// getDataPackArray fills element 0 of each one-element array, which act as out
			// parameters; the locals are reread from them after the call.
			OhArrayList[] aDataPackArray = { dpack_array };
			int[] aDpackNum = { dpack_num };
			int half;

			getDataPackArray(aDataPackArray, aDpackNum);
			dpack_array = aDataPackArray[0];
			dpack_num = aDpackNum[0];
			if (dpack_num <= 0)
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}

			OhTimePoint TFirst = new OhTimePoint();
			TFirst.copy(((OhDataPackLong) dpack_array[0]).DataTime);
			OhTimePoint TLast = new OhTimePoint();
			TLast.copy(((OhDataPackLong) dpack_array[dpack_num - 1]).DataTime);

			DataConnectionType dct = (DataConnectionType) aDctVec[0];
			if (dct == DataConnectionType.BROKENLINE)
			{
					// At or before the first sample time the first value is held, and at or after
					// the last the last value, so there is no extrapolation.
					if (aT.CompareTo(TFirst) <= 0)
					{
						mData = ((OhDataPackLong) dpack_array[0]).DataValue;
					}
					else if (aT.CompareTo(TLast) >= 0)
					{
						mData = ((OhDataPackLong) dpack_array[dpack_num - 1]).DataValue;
					}
					else
					{
						// The binary search keeps TLeft < aT < TRight and narrows them to adjacent
						// samples. An interior sample exactly at aT returns its value at once.
						int left = 0;
						int right = dpack_num - 1;
						OhTimePoint TLeft = new OhTimePoint();
						TLeft.copy(((OhDataPackLong) dpack_array[left]).DataTime);
						OhTimePoint TRight = new OhTimePoint();
						TRight.copy(((OhDataPackLong) dpack_array[right]).DataTime);
						while (right - left > 1)
						{
							half = (right + left) / 2;
							OhTimePoint temp = new OhTimePoint();
							temp.copy(((OhDataPackLong) dpack_array[half]).DataTime);
							if (temp.CompareTo(aT) < 0)
							{
								left = half;
								TLeft.copy(temp);
							}
							else if (temp.CompareTo(aT) > 0)
							{
								right = half;
								TRight.copy(temp);
							}
							else
							{
								return ((OhDataPackLong) dpack_array[half]).DataValue;
							}
						}

						long DataValueLeft = ((OhDataPackLong) dpack_array[left]).DataValue;
						if (left == right)
						{
							return DataValueLeft;
						}

						long DataValueRight = ((OhDataPackLong) dpack_array[right]).DataValue;
						OhTimePoint iT = new OhTimePoint();
						iT.copy(aT);
						// Linear interpolation, truncated toward zero by the cast. Example: TLeft
						// 0 with value 10, TRight 10 with value 20, aT 3 gives (3 * 20 + 7 * 10) /
						// 10 = 13.
						mData = (long)((OhTimePoint.sub(iT, TLeft).toDouble() * DataValueRight + OhTimePoint.sub(TRight, iT).toDouble() * DataValueLeft) / OhTimePoint.sub(TRight, TLeft).toDouble());
					}
			}
			else if (dct == DataConnectionType.STEP)
			{
					if (aT.CompareTo(TFirst) <= 0)
					{
						mData = ((OhDataPackLong) dpack_array[0]).DataValue;
					}
					else if (aT.CompareTo(TLast) >= 0)
					{
						mData = ((OhDataPackLong) dpack_array[dpack_num - 1]).DataValue;
					}
					else
					{
						int left = 0;
						int right = dpack_num - 1;
						OhTimePoint TLeft = new OhTimePoint();
						TLeft.copy(((OhDataPackLong) dpack_array[left]).DataTime);
						OhTimePoint TRight = new OhTimePoint();
						TRight.copy(((OhDataPackLong) dpack_array[right]).DataTime);
						while (right - left > 1)
						{
							half = (right + left) / 2;
							OhTimePoint temp = new OhTimePoint();
							temp.copy(((OhDataPackLong) dpack_array[half]).DataTime);
							if (temp.CompareTo(aT) < 0)
							{
								left = half;
								TLeft.copy(temp);
							}
							else if (temp.CompareTo(aT) > 0)
							{
								right = half;
								TRight.copy(temp);
							}
							else
							{
								return ((OhDataPackLong) dpack_array[half]).DataValue;
							}
						}

						// Step takes the value of the later neighbour. With samples at 0 (5) and
						// 10 (8), aT = 3 gives 8, so each value covers the span leading up to its
						// own time.
						mData = ((OhDataPackLong) dpack_array[right]).DataValue;
					}
			}
			else if (dct == DataConnectionType.PULSE)
			{
					// Outside the span from the first to the last sample time the pulse reads 0.
					if (aT.CompareTo(TFirst) < 0)
					{
						mData = 0;
					}
					else if (aT.CompareTo(TLast) > 0)
					{
						mData = 0;
					}
					else
					{
						// Inside the span, only exact sample times give nonzero values.
						int left = 0;
						int right = dpack_num - 1;
						OhTimePoint TLeft = new OhTimePoint();
						TLeft.copy(((OhDataPackLong) dpack_array[left]).DataTime);
						OhTimePoint TRight = new OhTimePoint();
						TRight.copy(((OhDataPackLong) dpack_array[right]).DataTime);
						while (right - left > 1)
						{
							half = (right + left) / 2;
							OhTimePoint temp = new OhTimePoint();
							temp.copy(((OhDataPackLong) dpack_array[half]).DataTime);
							if (temp.CompareTo(aT) < 0)
							{
								left = half;
								TLeft.copy(temp);
							}
							else if (temp.CompareTo(aT) > 0)
							{
								right = half;
								TRight.copy(temp);
							}
							else
							{
								return ((OhDataPackLong) dpack_array[half]).DataValue;
							}
						}

						// The search only tests interior indices, so these checks catch aT equal
						// to the first or last sample time, including a list with one sample.
						if (aT.CompareTo(TLeft) == 0)
						{
							mData = ((OhDataPackLong) dpack_array[left]).DataValue;
						}
						else if (aT.CompareTo(TRight) == 0)
						{
							mData = ((OhDataPackLong) dpack_array[right]).DataValue;
						}
						else
						{
							mData = 0;
						}
					}
			}
			else
			{
				// Any other connection type throws OhError.
				throw new OhError("Illegal data_connection_type.", oPrintString("> "));
			}
			return mData;
		}

		/// <summary>
		/// Same as the BROKENLINE branch above, but with no connection-type list: it clamps to the
		/// end values and interpolates linearly between neighbours.
		/// </summary>
		public long getData(OhTimePoint aT)//*******************リミットなしの線形est.
		{
			long mData = 0;
			OhArrayList dpack_array = null;
			int dpack_num = 0;
			OhArrayList[] aDataPackArray = { dpack_array };
			int[] aDpackNum = { dpack_num };
			int half;

			getDataPackArray(aDataPackArray, aDpackNum);
			dpack_array = aDataPackArray[0];
			dpack_num = aDpackNum[0];
			if (dpack_num <= 0)
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}

			OhTimePoint TFirst = new OhTimePoint();
			TFirst.copy(((OhDataPackLong) dpack_array[0]).DataTime);
			OhTimePoint TLast = new OhTimePoint();
			TLast.copy(((OhDataPackLong) dpack_array[dpack_num - 1]).DataTime);

			if (aT.CompareTo(TFirst) <= 0)
			{
				return ((OhDataPackLong) dpack_array[0]).DataValue;
			}
			else if (aT.CompareTo(TLast) >= 0)
			{
				return ((OhDataPackLong) dpack_array[dpack_num - 1]).DataValue;
			}

			int left = 0;
			int right = dpack_num - 1;
			OhTimePoint TLeft = new OhTimePoint();
			TLeft.copy(((OhDataPackLong) dpack_array[left]).DataTime);
			OhTimePoint TRight = new OhTimePoint();
			TRight.copy(((OhDataPackLong) dpack_array[right]).DataTime);

			while (right - left > 1)
			{
				half = (right + left) / 2;
				OhTimePoint temp = new OhTimePoint();
				temp.copy(((OhDataPackLong) dpack_array[half]).DataTime);
				if (temp.CompareTo(aT) < 0)
				{
					left = half;
					TLeft.copy(temp);
				}
				else if (temp.CompareTo(aT) > 0)
				{
					right = half;
					TRight.copy(temp);
				}
				else
				{
					return ((OhDataPackLong) dpack_array[half]).DataValue;
				}
			}

			long DataValueLeft = ((OhDataPackLong) dpack_array[left]).DataValue;
			if (left == right)
			{
				return DataValueLeft;
			}

			long DataValueRight = ((OhDataPackLong) dpack_array[right]).DataValue;
			OhTimePoint iT = new OhTimePoint();
			iT.copy(aT);
			mData = (long)((OhTimePoint.sub(iT, TLeft).toDouble() * DataValueRight + OhTimePoint.sub(TRight, iT).toDouble() * DataValueLeft) / OhTimePoint.sub(TRight, TLeft).toDouble());
			return mData;
		}

		public void setData(OhTimePoint aT, long[] aDataValue, ArrayList aDctVec)
		{
			// Writes the result through aDataValue[0], which must have at least one element;
			// exceptions from getData propagate.
			aDataValue[0] = getData(aT, aDctVec);
		}

		public void setData(OhTimePoint aT, long[] aDataValue)
		{
			aDataValue[0] = getData(aT);
		}

		public long getDataSum(OhTimePoint aT1, OhTimePoint aT2, ArrayList aDctVec)
		{
			long return_data_sum = 0;

			if (aT1.CompareTo(aT2) == 0)
			{
				return return_data_sum;
			}

			if (aT1.CompareTo(aT2) > 0)
			{
				OhTimePoint temp = aT1;
				aT1 = aT2;
				aT2 = temp;
			}

			OhArrayList dpack_array = null;
			int dpack_num = 0;
			OhArrayList[] aDataPackArray = { dpack_array };
			int[] aDpackNum = { dpack_num };
			int half;

			getDataPackArray(aDataPackArray, aDpackNum);
			dpack_array = aDataPackArray[0];
			dpack_num = aDpackNum[0];
			// At least two packs are needed, and both bounds must lie within the span from the
			// first to the last sample, or ArgumentException is thrown.
			if (dpack_num <= 1)
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}

			IOhTimePointImmutable TFirst = ((OhDataPackLong) dpack_array[0]).DataTime;
			IOhTimePointImmutable TLast = ((OhDataPackLong) dpack_array[dpack_num - 1]).DataTime;

			if ((aT1.CompareTo(TFirst) < 0) || (aT2.CompareTo(TLast) > 0))
			{
				throw new ArgumentException("Illegal aT1 or aT2.");
			}

			DataConnectionType dct = (DataConnectionType) aDctVec[0];
			if (dct == DataConnectionType.BROKENLINE)
			{
					long DataLeft = 0;
					long DataLeftLeft = 0;
					long DataRight = 0;

					int left = 0;
					int right = dpack_num - 1;
					IOhTimePointImmutable TLeft = TFirst;
					IOhTimePointImmutable TRight = TLast;
					// Binary search for the segment holding aT1. On an exact interior hit, the
					// segment ending at aT1 is chosen, so left and right stay adjacent.
					while (right - left > 1)
					{
						half = (right + left) / 2;
						IOhTimePointImmutable T = ((OhDataPackLong) dpack_array[half]).DataTime;
						if (T.CompareTo(aT1) < 0)
						{
							left = half;
							TLeft = T;
						}
						else if (T.CompareTo(aT1) > 0)
						{
							right = half;
							TRight = T;
						}
						else
						{
							right = half;
							left = half - 1;
							TRight = T;
							TLeft = ((OhDataPackLong) dpack_array[left]).DataTime;

							break;
						}
					}
					DataLeftLeft = ((OhDataPackLong) dpack_array[left]).DataValue;
					DataRight = ((OhDataPackLong) dpack_array[right]).DataValue;
					if (left == right)
					{
						DataLeft = DataLeftLeft;
					}
					else
					{
						// Value at aT1 interpolated on that segment; when aT1 equals TLeft this
						// reduces to the left sample value.
						DataLeft = (long)((OhTimePoint.sub(aT1, TLeft).toDouble() * DataRight + OhTimePoint.sub(TRight, aT1).toDouble() * DataLeftLeft) / OhTimePoint.sub(TRight, TLeft).toDouble());
					}

					IOhTimePointImmutable T1 = aT1;
					int aIndex = right;
					IOhTimePointImmutable T2 = TRight;
					long Data2 = DataRight;
					// Adds one trapezoid per whole segment while the next sample is before aT2;
					// since aT2 is at most TLast, aIndex stays within the list. Each trapezoid is
					// truncated to long on its own, so rounding adds up over many segments.
					while (T2.CompareTo(aT2) < 0)
					{
						return_data_sum += (long)((DataLeft + Data2) * OhTimePoint.sub(T2, T1).toDouble() / 2.0);

						T1 = T2;
						DataLeft = Data2;
						++aIndex;
						T2 = ((OhDataPackLong) dpack_array[aIndex]).DataTime;
						Data2 = ((OhDataPackLong) dpack_array[aIndex]).DataValue;

					}
					// Interpolates the value at aT2 on the last segment and adds the closing
					// trapezoid. Example: samples 0 (10) and 10 (20) with bounds 0 to 10 skip the
					// loop, give 20 at aT2 and a sum of (10 + 20) * 10 / 2 = 150.
					Data2 = (long)((DataLeft * OhTimePoint.sub(T2, aT2).toDouble() + Data2 *
							OhTimePoint.sub(aT2, T1).toDouble()) / OhTimePoint.sub(T2,
							T1).toDouble());

					return_data_sum += (long)((DataLeft + Data2) * OhTimePoint.sub(aT2, T1).toDouble() / 2.0);
			}
			else if (dct == DataConnectionType.STEP)
			{
					// Ends with right at the first sample after aT1, or at the sample exactly at
					// an interior aT1.
					int left = 0;
					int right = dpack_num - 1;
					var TLeft = TFirst;
					IOhTimePointImmutable TRight = TLast;
					while (right - left > 1)
					{
						half = (right + left) / 2;
						IOhTimePointImmutable T = ((OhDataPackLong) dpack_array[half]).DataTime;
						if (T.CompareTo(aT1) < 0)
						{
							left = half;
							TLeft = T;
						}
						else if (T.CompareTo(aT1) > 0)
						{
							right = half;
							TRight = T;
						}
						else
						{
							right = half;
							left = half - 1;
							TRight = T;

							break;
						}
					}

					var TRight1 = TRight;
					int aIndex = right;
					long Data = ((OhDataPackLong) dpack_array[aIndex]).DataValue;
					IOhTimePointImmutable T1 = aT1;
					// Each interval ending at a sample is weighted by that sample's value,
					// matching getData's step rule. Example: samples 0 (5), 10 (8), 20 (3) with
					// bounds 5 to 15 give 8 * 5 + 3 * 5 = 55.
					while (TRight1.CompareTo(aT2) < 0)
					{
						return_data_sum += (long)(Data * OhTimePoint.sub(TRight1, T1).toDouble());
						T1 = TRight1;

						++aIndex;
						TRight1 = ((OhDataPackLong) dpack_array[aIndex]).DataTime;
						Data = ((OhDataPackLong) dpack_array[aIndex]).DataValue;
					}
					if (!(aT2.CompareTo(TRight1) > 0))
					{
						return_data_sum += (long)(Data * OhTimePoint.sub(aT2, T1).toDouble());
					}
			}
			else if (dct == DataConnectionType.PULSE)
			{
					// On an exact hit, right moves past the sample at aT1, and otherwise the
					// search ends with right at the first sample after aT1, so a sample at aT1 is
					// never counted.
					int left = 0;
					int right = dpack_num - 1;
					IOhTimePointImmutable TLeft = TFirst;
					IOhTimePointImmutable TRight = TLast;
					while (right - left > 1)
					{
						half = (right + left) / 2;
						IOhTimePointImmutable T = ((OhDataPackLong) dpack_array[half]).DataTime;
						if (T.CompareTo(aT1) < 0)
						{
							left = half;
							TLeft = T;
						}
						else if (T.CompareTo(aT1) > 0)
						{
							right = half;
							TRight = T;
						}
						else
						{
							right = half + 1;

							break;
						}
					}
					long Data = 0;
					// Adds the raw sample values, not weighted by time, of every sample from right
					// up to and including aT2, that is, the samples in (aT1, aT2].
					for (half = right; half < dpack_num; ++half)
					{
						var T = ((OhDataPackLong) dpack_array[half]).DataTime;
						Data = ((OhDataPackLong) dpack_array[half]).DataValue;

						if (T.CompareTo(aT2) > 0)
						{
							break;
						}
						return_data_sum += Data;
					}
			}
			else
			{
				// Unlike getData, an unknown connection type throws ArgumentException here.
				throw new ArgumentException("Illegal data_connection_type.");
			}
			return return_data_sum;
		}

		public long getDataSum(OhTimePoint aT1, OhTimePoint aT2)
		{
			// The same integral as the BROKENLINE branch above, with time points held in
			// OhTimePoint locals filled by copy; no connection-type list is needed.
			long return_data_sum = 0;

			if (aT1.CompareTo(aT2) == 0)
			{
				return return_data_sum;
			}

			if (aT1.CompareTo(aT2) > 0)
			{
				OhTimePoint temp = aT1;
				aT1 = aT2;
				aT2 = temp;
			}

			OhArrayList dpack_array = null;
			int dpack_num = 0;
			OhArrayList[] aDataPackArray = { dpack_array };
			int[] aDpackNum = { dpack_num };
			int half;

			getDataPackArray(aDataPackArray, aDpackNum);
			dpack_array = aDataPackArray[0];
			dpack_num = aDpackNum[0];
			if (dpack_num <= 1)
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}

			OhTimePoint TFirst = new OhTimePoint();
			TFirst.copy(((OhDataPackLong) dpack_array[0]).DataTime);

			OhTimePoint TLast = new OhTimePoint();
			TLast.copy(((OhDataPackLong) dpack_array[dpack_num - 1]).DataTime);

			if ((aT1.CompareTo(TFirst) < 0) || (aT2.CompareTo(TLast) > 0))
			{
				throw new ArgumentException("Illegal aT1 or aT2.");
			}

			long DataLeft = 0;
			long DataLeftLeft = 0;
			long DataRight = 0;

			int left = 0;
			int right = dpack_num - 1;
			OhTimePoint TLeft = new OhTimePoint();
			TLeft.copy(TFirst);
			OhTimePoint TRight = new OhTimePoint();
			TRight.copy(TLast);
			while (right - left > 1)
			{
				half = (right + left) / 2;
				OhTimePoint T = new OhTimePoint();
				T.copy(((OhDataPackLong) dpack_array[half]).DataTime);
				if (T.CompareTo(aT1) < 0)
				{
					left = half;
					TLeft.copy(T);
				}
				else if (T.CompareTo(aT1) > 0)
				{
					right = half;
					TRight.copy(T);
				}
				else
				{
					right = half;
					left = half - 1;
					TRight.copy(T);
					TLeft.copy(((OhDataPackLong) dpack_array[left]).DataTime);

					break;
				}
			}
			DataLeftLeft = ((OhDataPackLong) dpack_array[left]).DataValue;
			DataRight = ((OhDataPackLong) dpack_array[right]).DataValue;
			if (left == right)
			{
				DataLeft = DataLeftLeft;
			}
			else
			{
				DataLeft = (long)((OhTimePoint.sub(aT1, TLeft).toDouble() * DataRight + OhTimePoint.sub(TRight, aT1).toDouble() * DataLeftLeft) / OhTimePoint.sub(TRight, TLeft).toDouble());
			}

			OhTimePoint T1 = new OhTimePoint();
			T1.copy(aT1);
			int aIndex = right;
			OhTimePoint T2 = new OhTimePoint();
			T2.copy(TRight);
			long Data2 = DataRight;
			while (T2.CompareTo(aT2) < 0)
			{
				return_data_sum += (long)((DataLeft + Data2) * OhTimePoint.sub(T2, T1).toDouble() / 2.0);

				T1.copy(T2);
				DataLeft = Data2;
				++aIndex;
				T2.copy(((OhDataPackLong) dpack_array[aIndex]).DataTime);
				Data2 = ((OhDataPackLong) dpack_array[aIndex]).DataValue;

			}
			Data2 = (long)((DataLeft * OhTimePoint.sub(T2, aT2).toDouble() + Data2 *
					OhTimePoint.sub(aT2, T1).toDouble()) / OhTimePoint.sub(T2,
					T1).toDouble());

			return_data_sum += (long)((DataLeft + Data2) * OhTimePoint.sub(aT2, T1).toDouble() / 2.0);

			return return_data_sum;
		}

		public bool canYouGetPulseData(OhTimePoint aT, long[] aDataValue)
		{
			// Returns true and writes aDataValue[0] only when a sample lies exactly at aT;
			// otherwise it returns false and leaves aDataValue unchanged. No packs, or aT outside
			// the sample span, also give false without throwing.
			bool return_data = false;

			OhArrayList dpack_array = null;
			int dpack_num = 0;
			OhArrayList[] aDataPackArray = { dpack_array };
			int[] aDpackNum = { dpack_num };
			int half;

			getDataPackArray(aDataPackArray, aDpackNum);
			dpack_array = aDataPackArray[0];
			dpack_num = aDpackNum[0];
			if (!(dpack_num > 0))
			{
				return false;
			}

			OhTimePoint TFirst = new OhTimePoint();
			TFirst.copy(((OhDataPackLong) dpack_array[0]).DataTime);
			OhTimePoint TLast = new OhTimePoint();
			TLast.copy(((OhDataPackLong) dpack_array[dpack_num - 1]).DataTime);

			if ((aT.CompareTo(TFirst) < 0) || (aT.CompareTo(TLast) > 0))
			{
				return false;
			}

			OhTimePoint T1 = new OhTimePoint();
			OhTimePoint T2 = new OhTimePoint();
			long Data1 = 0;
			long Data2 = 0;

			T1.copy(TFirst);
			Data2 = ((OhDataPackLong) dpack_array[0]).DataValue;
			if (aT.CompareTo(T1) == 0)
			{
				aDataValue[0] = Data2;
				return true;
			}

			return_data = false;
			// A linear scan rather than a binary search; it stops at the first sample later than
			// aT.
			for (half = 1; half < dpack_num; ++half)
			{
				T2.copy(T1);
				Data1 = Data2;
				T1.copy(((OhDataPackLong) dpack_array[half]).DataTime);
				Data2 = ((OhDataPackLong) dpack_array[half]).DataValue;

				if (T1.CompareTo(aT) > 0)
				{
					return_data = false;
					break;
				}
				if (T1.CompareTo(aT) == 0)
				{
					aDataValue[0] = Data2;
					return_data = true;
					break;
				}
			}
			return return_data;
		}

		/// <summary>
		/// Mean is sum over the length of the span, e.g. sum 1500 over 10 gives 150, truncated
		/// toward zero; equal bounds return the point value.
		/// </summary>
		public long getMeanData(OhTimePoint aT1, OhTimePoint aT2, ArrayList aDctVec)
		{
			if (aT2.CompareTo(aT1) == 0)
			{
				return getData(aT2, aDctVec);
			}
			// getDataSum already orders the bounds, so the duration is taken as absolute to keep
			// the mean independent of argument order.
			return (long)(getDataSum(aT1, aT2, aDctVec) / Math.Abs(OhTimePoint.sub(aT2, aT1).toDouble()));
		}

		public long getMeanData(OhTimePoint aT1, OhTimePoint aT2)
		{
			// Same as above with linear interpolation; equal bounds give the interpolated point
			// value.
			if (aT2.CompareTo(aT1) == 0)
			{
				return getData(aT2);
			}
			return (long)(getDataSum(aT1, aT2) / Math.Abs(OhTimePoint.sub(aT2, aT1).toDouble()));
		}
	}
}
