/*
 * Supplies double values from a receiving port's time-ordered data packs at any requested time,
 * and sums and means over a time span. Each query first fetches the current pack list through
 * getDataPackArray, then finds the two samples around the time with a bisection. The first entry
 * of aDctVec picks how samples are joined: linear (BROKENLINE), held (STEP) or only at sample
 * instants (PULSE). The overloads without aDctVec always use the linear rule. getMeanData builds
 * on getDataSum and getData, and setData wraps getData to write into a one-element array.
 */
using System;
using System.Collections;

namespace OhymosNet
{
	/// <summary>
	/// Summary description for OhReceiveDouble.
	/// </summary>
	public class OhReceiveDouble : OhReceivePort
	{
		public override void init(System.String aPortName, int aPortNum)
		{
			base.init(aPortName, aPortNum);
		}
		/// <summary>
		/// The constructor.
		/// </summary>
		public OhReceiveDouble()
		{
			_className = "OhReceiveDouble";
		}
		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="aPortName">Name of a port.</param>
		/// <param name="aPortNumber">Port number.</param>
		public OhReceiveDouble(System.String aPortName, int aPortNumber) : base(aPortName, aPortNumber)
		{
			_className = "OhReceiveDouble";
		}
		/// <summary>
		/// <para>A type of data that are received from sender.</para>
		/// </summary>
		public override System.String DataType
		{
			get
			{
				// This string must equal the sender's DataType, because
				// OhSenderPort.registerReceiver compares the two with Equals and throws when they
				// differ.
				return "double";
			}

		}
		/// <summary>
		/// Returns the value at aT under the connection type in aDctVec[0]. Times before the first
		/// sample or after the last are clamped to the end values for BROKENLINE and STEP, and give
		/// zero for PULSE. Throws OhError when no packs are held, or when the connection type is
		/// none of the three.
		/// </summary>
		public double getData(OhTimePoint aT, System.Collections.ArrayList aDctVec)
		{
			double dataValue = 0.0;
			OhArrayList dpArray = null;
			int numOfDp = 0;

			// getDataPackArray hands back its results through slot 0 of these one-element arrays,
			// which are read back into the locals right after the call.
			OhArrayList[] DPa = new OhArrayList[]{dpArray};
			int[] NOD = new int[]{numOfDp};
			int index;
			getDataPackArray(DPa, NOD);
			dpArray = DPa[0]; numOfDp = NOD[0];

			if (!(numOfDp > 0))
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}

			OhTimePoint ST = new OhTimePoint(); ST.copy(((OhDataPackDouble) (dpArray[0])).DataTime);
			OhTimePoint ET = new OhTimePoint(); ET.copy(((OhDataPackDouble) (dpArray[numOfDp - 1])).DataTime);

			// Only the first element of aDctVec is read. It is cast to DataConnectionType, so the
			// list must hold at least one such value.
			DataConnectionType aDct = (DataConnectionType) aDctVec[0];
			if (aDct == DataConnectionType.BROKENLINE)
			{
				if (aT.CompareTo(ST) <= 0)
				{
					dataValue = ((OhDataPackDouble) (dpArray[0])).DataValue;
				}
				else if (aT.CompareTo(ET) >= 0)
				{
					dataValue = ((OhDataPackDouble) (dpArray[numOfDp - 1])).DataValue;
				}
				else
				{
					// Bisection keeps the time at n1 below aT and the time at n2 above it, with
					// T2f and T2b holding those two times. The loop ends when n2 is n1 + 1, or
					// returns early on an exact hit.
					int n1 = 0, n2 = numOfDp - 1;
					OhTimePoint T2f = new OhTimePoint(); T2f.copy(((OhDataPackDouble) (dpArray[n1])).DataTime);
					OhTimePoint T2b = new OhTimePoint(); T2b.copy(((OhDataPackDouble) (dpArray[n2])).DataTime);
					while (n2 - n1 > 1)
					{
						// Because the gap is more than one, the midpoint always lies strictly
						// between n1 and n2, so every pass narrows the bracket.
						index = (n2 + n1) / 2;
						OhTimePoint L = new OhTimePoint(); L.copy(((OhDataPackDouble) (dpArray[index])).DataTime);
						if (L.CompareTo(aT) < 0)
						{
							n1 = index; T2f.copy(L);
						}
						else if (L.CompareTo(aT) > 0)
						{
							n2 = index; T2b.copy(L);
						}
						else
						{
							return ((OhDataPackDouble) (dpArray[index])).DataValue;
						}
					}
					double y1 = ((OhDataPackDouble) (dpArray[n1])).DataValue;
					if (n1 == n2)
					{
						return y1;
					}
					double y2 = ((OhDataPackDouble) (dpArray[n2])).DataValue;
					OhTimePoint T1 = new OhTimePoint(); T1.copy(aT);
					// Weights each neighbour by its distance from the other. For example, with T2f
					// = 0, y1 = 10, T2b = 4, y2 = 30 and aT = 1, this gives (1*30 + 3*10)/4 = 15.
					dataValue = ((OhTimePoint.sub(T1, T2f)).toDouble() * y2 + (OhTimePoint.sub(T2b, T1)).toDouble() * y1) / ((OhTimePoint.sub(T2b, T2f)).toDouble());
				}
			}
			else if (aDct == DataConnectionType.STEP)
			{
					if (aT.CompareTo(ST) <= 0)
					{
						dataValue = ((OhDataPackDouble) (dpArray[0])).DataValue;
					}
					else if (aT.CompareTo(ET) >= 0)
					{
						dataValue = ((OhDataPackDouble) (dpArray[numOfDp - 1])).DataValue;
					}
					else
					{
						int n1 = 0, n2 = numOfDp - 1;
						OhTimePoint T2f = new OhTimePoint(); T2f.copy(((OhDataPackDouble) (dpArray[n1])).DataTime);
						OhTimePoint T2b = new OhTimePoint(); T2b.copy(((OhDataPackDouble) (dpArray[n2])).DataTime);
						while (n2 - n1 > 1)
						{
							index = (n2 + n1) / 2;
							OhTimePoint L = new OhTimePoint(); L.copy(((OhDataPackDouble) (dpArray[index])).DataTime);
							if (L.CompareTo(aT) < 0)
							{
								n1 = index; T2f.copy(L);
							}
							else if (L.CompareTo(aT) > 0)
							{
								n2 = index; T2b.copy(L);
							}
							else
							{
								return ((OhDataPackDouble) (dpArray[index])).DataValue;
							}
						}
						// Between samples the step takes the later sample's value. With samples 5
						// at time 0 and 8 at time 10, time 3 gives 8, and this matches the
						// interval rule in getDataSum.
						dataValue = ((OhDataPackDouble) (dpArray[n2])).DataValue;
					}
			}
			else if (aDct == DataConnectionType.PULSE)
			{
				// A pulse has a value only at a sample time, the first and last included. Any other
				// time, including times outside the span, gives zero.
				if (aT.CompareTo(ST) < 0)
				{
					dataValue = 0;
				}
				else if (aT.CompareTo(ET) > 0)
				{
					dataValue = 0;
				}
				else
				{
					int n1 = 0, n2 = numOfDp - 1;
					OhTimePoint T2f = new OhTimePoint(); T2f.copy(((OhDataPackDouble) (dpArray[n1])).DataTime);
					OhTimePoint T2b = new OhTimePoint(); T2b.copy(((OhDataPackDouble) (dpArray[n2])).DataTime);
					while (n2 - n1 > 1)
					{
						index = (n2 + n1) / 2;
						OhTimePoint L = new OhTimePoint(); L.copy(((OhDataPackDouble) (dpArray[index])).DataTime);
						if (L.CompareTo(aT) < 0)
						{
							n1 = index; T2f.copy(L);
						}
						else if (L.CompareTo(aT) > 0)
						{
							n2 = index; T2b.copy(L);
						}
						else
						{
							return ((OhDataPackDouble) (dpArray[index])).DataValue;
						}
					}
					// T2f and T2b change only to times that do not equal aT, so these tests catch
					// aT equal to the first or last sample, which the midpoint never probes.
					if (aT.CompareTo(T2f) == 0)
					{
						dataValue = ((OhDataPackDouble) (dpArray[n1])).DataValue;
					}
					else if (aT.CompareTo(T2b) == 0)
					{
						dataValue = ((OhDataPackDouble) (dpArray[n2])).DataValue;
					}
					else
					{
						dataValue = 0;
					}
				}
			}
			else
			{
				throw new OhError("Illegal data_connection_type.", oPrintString("> "));
			}
			return dataValue;
		}


		/// <summary>
		/// Always interpolates linearly, as the BROKENLINE branch of the other overload does, and
		/// clamps outside the span in the same way.
		/// </summary>
		public double getData(OhTimePoint aT)
		{  // aT に対する - Get_Data
			double dataValue = 0.0;
			OhArrayList dpArray = null;
			int numOfDp = 0;

			OhArrayList[] DPa = new OhArrayList[]{dpArray};
			int[] NOD = new int[]{numOfDp};
			int index;
			getDataPackArray(DPa, NOD);
			dpArray = DPa[0]; numOfDp = NOD[0];

			if (numOfDp <= 0)
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}

			OhTimePoint ST = new OhTimePoint(); ST.copy(((OhDataPackDouble) (dpArray[0])).DataTime);
			OhTimePoint ET = new OhTimePoint(); ET.copy(((OhDataPackDouble) (dpArray[numOfDp - 1])).DataTime);
			if (aT.CompareTo(ST) <= 0)
			{
				return ((OhDataPackDouble) (dpArray[0])).DataValue;
			}
			else
			if (aT.CompareTo(ET) >= 0)
			{
				return ((OhDataPackDouble) (dpArray[numOfDp - 1])).DataValue;
			}
			else
			{
				int n1 = 0, n2 = numOfDp - 1;
				OhTimePoint T2f = new OhTimePoint(); T2f.copy(((OhDataPackDouble) (dpArray[n1])).DataTime);
				OhTimePoint T2b = new OhTimePoint(); T2b.copy(((OhDataPackDouble) (dpArray[n2])).DataTime);
				while (n2 - n1 > 1)
				{
					index = (n2 + n1) / 2;
					OhTimePoint L = new OhTimePoint(); L.copy(((OhDataPackDouble) (dpArray[index])).DataTime);
					if (L.CompareTo(aT) < 0)
					{
						n1 = index; T2f.copy(L);
					}
					else if (L.CompareTo(aT) > 0)
					{
						n2 = index; T2b.copy(L);
					}
					else
					{ // 該当する点がみつかった
						return ((OhDataPackDouble) (dpArray[index])).DataValue;
					}
				}
				double y1 = ((OhDataPackDouble) (dpArray[n1])).DataValue;
				if (n1 == n2)
				{
					return y1;
				}
				double y2 = ((OhDataPackDouble) (dpArray[n2])).DataValue;
				OhTimePoint T1 = new OhTimePoint(); T1.copy(aT);
				dataValue = ((OhTimePoint.sub(T1, T2f)).toDouble() * y2 + (OhTimePoint.sub(T2b, T1)).toDouble() * y1) / ((OhTimePoint.sub(T2b, T2f)).toDouble());
			}
			return dataValue;
		}
		/// <summary>
		/// The one-element array serves as an output slot: the value lands in aDataValue[0], and
		/// the array must have at least one element.
		/// </summary>
		public void setData(OhTimePoint aT, double[] aDataValue, System.Collections.ArrayList aDctVec)
		{
			aDataValue[0] = getData(aT, aDctVec);
		}

		public void setData(OhTimePoint aT, double[] aDataValue)
		{
			aDataValue[0] = getData(aT);
		}


		/// <summary>
		/// Integrates the samples from aT1 to aT2 under the connection type in aDctVec[0]. Equal
		/// bounds give zero, and reversed bounds are swapped first, so the result never turns
		/// negative because of the bound order. Both bounds must lie within the sample span.
		/// </summary>
		public double getDataSum(OhTimePoint aT1, OhTimePoint aT2, System.Collections.ArrayList aDctVec)
		{
			double dataSum = 0;
	
			if (aT1.CompareTo(aT2) == 0)
			{
				return dataSum;
			}
	
			if (aT1.CompareTo(aT2) > 0)
			{
				// The swap only reassigns the local parameters; the caller's arguments keep their
				// order.
				OhTimePoint T_temp = aT1; aT1 = aT2;  aT2 = T_temp;
			}

			OhArrayList dpArray = null;
			int numOfDp = 0;

			OhArrayList[] DPa = new OhArrayList[]{dpArray};
			int[] NOD = new int[]{numOfDp};
			int index = 0;
			getDataPackArray(DPa, NOD);
			dpArray = DPa[0]; numOfDp = NOD[0];

			// At least two packs are required, since every integration needs an interval between
			// samples.
			if (numOfDp <= 1)
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}

			IOhTimePointImmutable ST = ((OhDataPackDouble) (dpArray[0])).DataTime;
			IOhTimePointImmutable ET = ((OhDataPackDouble) (dpArray[numOfDp - 1])).DataTime;
			if (aT1.CompareTo(ST) < 0 || aT2.CompareTo(ET) > 0)
			{
				throw new System.ArgumentException("Illegal aT1 or aT2.");
			}

			DataConnectionType aDct = (DataConnectionType) aDctVec[0];
			if (aDct == DataConnectionType.BROKENLINE)
			{  /* 指定点が配列の外であるも起こり得る. */
				double y1 = 0.0, y2 = 0.0, y = 0.0;
				int n1 = 0, n2 = numOfDp - 1;
				while (n2 - n1 > 1)
				{
					index = (n2 + n1) / 2;
					IOhTimePointImmutable L = ((OhDataPackDouble) (dpArray[index])).DataTime;
					if (L.CompareTo(aT1) < 0)
					{
						n1 = index; ST = L;
					}
					else if (L.CompareTo(aT1) > 0)
					{
						n2 = index; ET = L;
					}
					else
					{
						// On an exact hit the bracket becomes (index - 1, index), so aT1 sits at
						// its right end and the interpolated y equals y2. The index is at least 1
						// here, because a midpoint is always above n1.
						n2 = index; n1 = index - 1;
						ET = L; ST = ((OhDataPackDouble) (dpArray[n1])).DataTime;
						break;
					}
				}
				y1 = ((OhDataPackDouble) (dpArray[n1])).DataValue;
				y2 = ((OhDataPackDouble) (dpArray[n2])).DataValue;
				if (n1 == n2)
				{
					y = y1;
				}
				else
				{
					y = (((OhTimePoint.sub(aT1, ST)).toDouble()) * y2 + ((OhTimePoint.sub(ET, aT1)).toDouble()) * y1) / ((OhTimePoint.sub(ET, ST)).toDouble());
				}

				// The running trapezoid starts at (aT1, y) and ends at sample n2, whose time is ET
				// and whose value is y2.
				IOhTimePointImmutable T1 = aT1; index = n2; IOhTimePointImmutable T2 = ET; double y3 = y2;

				// Adds full trapezoids up to the last sample before aT2. index never passes the
				// end, because aT2 is at most ET.
				while (T2.CompareTo(aT2) < 0)
				{
					dataSum += ((y + y3) * (OhTimePoint.sub(T2, T1)).toDouble() / 2);
					T1 = T2;
					y = y3;
					index++;
					T2 = ((OhDataPackDouble) (dpArray[index])).DataTime;
					y3 = ((OhDataPackDouble) (dpArray[index])).DataValue;
				}

				// Interpolates the value at aT2 within the last interval and closes with a partial
				// trapezoid. For example, with samples (0,0), (2,2), (4,4), aT1 = 1 and aT2 = 3,
				// the loop adds 1.5, y3 becomes 3, and 2.5 more gives a total of 4.
				y3 = ((y * (OhTimePoint.sub(T2, aT2)).toDouble() + y3 * (OhTimePoint.sub(aT2, T1)).toDouble()) / ((OhTimePoint.sub(T2, T1)).toDouble()));
				dataSum += (y + y3) * (OhTimePoint.sub(aT2, T1)).toDouble() / 2;
			}
			else if (aDct == DataConnectionType.STEP)
			{
				// This is the same bracket search as above. Afterwards ET is the time of sample
				// n2, the first sample at or after aT1.
				int n1 = 0, n2 = numOfDp - 1;
				while (n2 - n1 > 1)
				{
					index = (n2 + n1) / 2;
					IOhTimePointImmutable L = ((OhDataPackDouble) (dpArray[index])).DataTime;
					if (L.CompareTo(aT1) < 0)
					{
						n1 = index; ST = L;
					}
					else if (L.CompareTo(aT1) > 0)
					{
						n2 = index; ET = L;
					}
					else
					{
						n2 = index; n1 = index - 1;
						ET = L;
						break;
					}
				}
				IOhTimePointImmutable T2 = ET;
				int n2_temp = n2;
				// Each interval up to a sample is weighted by that later sample's value. For
				// example, with samples 5@0, 8@10, 2@20, the span 5 to 15 sums 8*5 + 2*5 = 50.
				double y3 = ((OhDataPackDouble) (dpArray[n2_temp])).DataValue;
				IOhTimePointImmutable T1 = aT1;
				while (T2.CompareTo(aT2) < 0)
				{
					dataSum += y3 * (OhTimePoint.sub(T2, T1)).toDouble();
					T1 = T2;
					n2_temp++;
					T2 = ((OhDataPackDouble) (dpArray[n2_temp])).DataTime;
					y3 = ((OhDataPackDouble) (dpArray[n2_temp])).DataValue;
				}
				if (aT2.CompareTo(T2) <= 0)
				{
					dataSum += y3 * (OhTimePoint.sub(aT2, T1)).toDouble();
				}
			}
			else if (aDct == DataConnectionType.PULSE)
			{
				// Pulses are summed as plain values with no time weighting, over the half-open
				// span after aT1 up to and including aT2.
				int n1 = 0, n2 = numOfDp - 1;
				while (n2 - n1 > 1)
				{
					index = (n2 + n1) / 2;
					IOhTimePointImmutable L = ((OhDataPackDouble) (dpArray[index])).DataTime;
					if (L.CompareTo(aT1) < 0)
					{
						n1 = index; ST = L;
					}
					else if (L.CompareTo(aT1) > 0)
					{
						n2 = index; ET = L;
					}
					else
					{
						// On an exact hit the pulse at aT1 is skipped: the sum starts after it.
						n2 = index + 1;
						break;
					}
				}

				// Adds every pulse after aT1 up to and including aT2, from n2, the first sample
				// after aT1.
				for (index = n2; index < numOfDp; index++)
				{
					IOhTimePointImmutable T2 = ((OhDataPackDouble) (dpArray[index])).DataTime;
					double y3 = ((OhDataPackDouble) (dpArray[index])).DataValue;
					if (T2.CompareTo(aT2) > 0)
					{
						break;
					}
					dataSum += y3;
				}
			}
			else
			{
				throw new System.ArgumentException("Illegal data_connection_type.");
			}

			return dataSum;
		}

		/// <summary>
		/// Integrates linearly (trapezoids), like the BROKENLINE branch of the three-argument
		/// overload, with the same swap, the same two-pack minimum and the same span check. It
		/// works on copies of the times held in mutable OhTimePoint objects rather than on shared
		/// references.
		/// </summary>
		public double getDataSum(OhTimePoint aT1, OhTimePoint aT2)
		{
			double dataSum = 0;
	
			if (aT1.CompareTo(aT2) == 0)
			{
				return dataSum;
			}
	
			if (aT1.CompareTo(aT2) > 0)
			{
				OhTimePoint T_temp = aT1; aT1 = aT2;  aT2 = T_temp;
			}
	
			OhArrayList dpArray = null;
			int numOfDp = 0;

			OhArrayList[] DPa = new OhArrayList[]{dpArray};
			int[] NOD = new int[]{numOfDp};
			int index = 0;
			getDataPackArray(DPa, NOD);
			dpArray = DPa[0]; numOfDp = NOD[0];

			if (numOfDp <= 1)
			{
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			}
			OhTimePoint ST = new OhTimePoint(); ST.copy(((OhDataPackDouble) (dpArray[0])).DataTime);
			OhTimePoint ET = new OhTimePoint(); ET.copy(((OhDataPackDouble) (dpArray[numOfDp - 1])).DataTime);
			if (aT1.CompareTo(ST) < 0 || aT2.CompareTo(ET) > 0)
			{
				throw new System.ArgumentException("Illegal aT1 or aT2.");
			}

			double y1 = 0.0, y2 = 0.0, y = 0.0;
			int n1 = 0, n2 = numOfDp - 1;
			while (n2 - n1 > 1)
			{
				index = (n2 + n1) / 2;
				OhTimePoint L = new OhTimePoint(); L.copy(((OhDataPackDouble) (dpArray[index])).DataTime);
				if (L.CompareTo(aT1) < 0)
				{
					n1 = index; ST.copy(L);
				}
				else if (L.CompareTo(aT1) > 0)
				{
					n2 = index; ET.copy(L);
				}
				else
				{
					n2 = index; n1 = index - 1;
					ET.copy(L); ST.copy(((OhDataPackDouble) (dpArray[n1])).DataTime);
					break;
				}
			}
			y1 = ((OhDataPackDouble) (dpArray[n1])).DataValue;
			y2 = ((OhDataPackDouble) (dpArray[n2])).DataValue;
			if (n1 == n2)
			{
				y = y1;
			}
			else
			{
				y = (((OhTimePoint.sub(aT1, ST)).toDouble()) * y2 + ((OhTimePoint.sub(ET, aT1)).toDouble()) * y1) / ((OhTimePoint.sub(ET, ST)).toDouble());
			}

			OhTimePoint T1 = new OhTimePoint(); T1.copy(aT1);
			index = n2;
			OhTimePoint T2 = new OhTimePoint(); T2.copy(ET);
			double y3 = y2;
			while (T2.CompareTo(aT2) < 0)
			{
				dataSum += ((y + y3) * (OhTimePoint.sub(T2, T1)).toDouble() / 2);
				T1.copy(T2);
				y = y3;
				index++;
				T2.copy(((OhDataPackDouble) (dpArray[index])).DataTime);
				y3 = ((OhDataPackDouble) (dpArray[index])).DataValue;
			}
			y3 = ((y * (OhTimePoint.sub(T2, aT2)).toDouble() + y3 * (OhTimePoint.sub(aT2, T1)).toDouble()) / ((OhTimePoint.sub(T2, T1)).toDouble()));
			dataSum += (y + y3) * (OhTimePoint.sub(aT2, T1)).toDouble() / 2;
	
			return dataSum;
		}

		/// <summary>
		/// Returns true and writes the value into aDataValue[0] only when aT equals a sample time
		/// exactly. It returns false when no packs are held, when aT lies outside the span, or when
		/// aT falls between samples. In those cases aDataValue is left untouched.
		/// </summary>
		public bool canYouGetPulseData(OhTimePoint aT, double[] aDataValue)
		{
			OhArrayList dpArray1 = null;
			int numOfDp = 0;

			OhArrayList[] DPa = new OhArrayList[]{dpArray1};
			int[] NOD = new int[]{numOfDp};
			int index = 0;
			getDataPackArray(DPa, NOD);
			dpArray1 = DPa[0]; numOfDp = NOD[0];
	
			if (numOfDp <= 0)
			{
				return false;
			}
			OhTimePoint ST = new OhTimePoint(); ST.copy(((OhDataPackDouble) (dpArray1[0])).DataTime);
			OhTimePoint ET = new OhTimePoint(); ET.copy(((OhDataPackDouble) (dpArray1[numOfDp - 1])).DataTime);
			if (aT.CompareTo(ST) < 0 || aT.CompareTo(ET) > 0)
			{
				return false;
			}
	
			OhTimePoint T1 = new OhTimePoint(); OhTimePoint T2 = new OhTimePoint();
			double y1 = 0f, y2 = 0f;

			T1.copy(ST);
			y1 = ((OhDataPackDouble) (dpArray1[0])).DataValue;
			if (aT.CompareTo(T1) == 0)
			{
				aDataValue[0] = y1;
				return true;
			}
			bool codeOut = false;
			// A linear scan from the second sample stops at the first time past aT (no pulse
			// there) or at an exact match. The first sample is handled before the loop.
			for (index = 1; index < numOfDp; index++)
			{
				T2.copy(T1); y2 = y1;
				T1.copy(((OhDataPackDouble) (dpArray1[index])).DataTime);
				y1 = ((OhDataPackDouble) (dpArray1[index])).DataValue;
				if (T1.CompareTo(aT) > 0)
				{
					codeOut = false;
					break;
				}
				if (T1.CompareTo(aT) == 0)
				{
					aDataValue[0] = y1;
					codeOut = true;
					break;
				}
			}
			return codeOut;
		}
		/// <summary>
		/// When the span has zero width, the mean falls back to the point value so that it never
		/// divides by zero. getDataSum swaps reversed bounds, so the divisor is the span's length.
		/// </summary>
		public double getMeanData(OhTimePoint aT1, OhTimePoint aT2, System.Collections.ArrayList aDctVec)
		{
			if (aT2.CompareTo(aT1) == 0)
			{
				return getData(aT2, aDctVec);
			}
			else
			{
				return getDataSum(aT1, aT2, aDctVec) / System.Math.Abs((OhTimePoint.sub(aT2, aT1)).toDouble());
			}
		}

		/// <summary>
		/// Divides the linear-interpolation integral by the span length. Equal bounds fall back to
		/// the point value from getData(aT2), so a zero divisor is never used.
		/// </summary>
		public double getMeanData(OhTimePoint aT1, OhTimePoint aT2)
		{
			if (aT2.CompareTo(aT1) == 0)
			{
				return getData(aT2);
			}
			else
			{
				return getDataSum(aT1, aT2) / System.Math.Abs((OhTimePoint.sub(aT2, aT1)).toDouble());
			}
		}
	}
}
