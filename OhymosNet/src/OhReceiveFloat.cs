/*
 * Answers time-based queries over the float samples that the base receive port holds. Each query
 * first calls getDataPackArray to get the current sample list and its size, and then relies on
 * that list being sorted by time. getData returns a value at one time, using either the requested
 * connection type or linear interpolation. getDataSum integrates over an interval: trapezoids for
 * BROKENLINE, rectangles for STEP, and a plain total of pulse values for PULSE. getMeanData
 * divides that sum by the interval length, setData writes a getData result into a one-element
 * array, and canYouGetPulseData scans linearly for a sample at an exact time.
 */
using System;
using System.Collections;

namespace OhymosNet
{
	/// <summary> OhReceiveFloat float型データ受取ポート class
	/// version 2016-12-01
	/// </summary>
	public class OhReceiveFloat : OhReceivePort
	{
		/// <summary> 初期化 </summary>
		/// <param name="aPortName">ポート名</param>
		/// <param name="aPortNum">ポート番号</param>
		public override void init(string aPortName, int aPortNum)
		{
			// Adds nothing of its own; the port name and number go straight to the base
			// initialisation.
			base.init(aPortName, aPortNum);
		}

		/// <summary> デフォルト・コンストラクタ </summary>
		public OhReceiveFloat() 
		{
			// Sets only the class name string; the base default constructor does the rest of the
			// setup.
			_className = "OhReceiveFloat";
		}

		/// <summary> コンストラクタ </summary>
		/// <param name="aPortName">ポート名</param>
		/// <param name="aPortNumber">ポート番号</param>
		/// <exception cref="EOhError">E_NO_PARENT</exception>
		/// <exception cref="EOhError">E_SAME_PORT_NUMBER</exception>
		/// <exception cref="EOhError">E_INITIALIZE_FAILED</exception>
		public OhReceiveFloat(string aPortName, int aPortNumber) : base(aPortName, aPortNumber) 
		{
			// The base constructor runs first and may throw the errors listed above, so the class
			// name is set only on success.
			_className = "OhReceiveFloat";
		}

		/// <summary> データ型を返す。 </summary>
		/// <returns>データ型("float")</returns>
		public override string DataType { get { return "float"; } }

		/// <summary> 指定した時刻と結合タイプに対応するデータ値を求める </summary>
		/// <param name="aT">指定時刻</param>
		/// <param name="aDctVec">	結合タイプベクトル(先頭の要素を採用する。
		/// 					それぞれの値が0(DataConnectionType.BROKENLINE)＝折れ線結
		/// 					合、1(DataConnectionType.STEP)＝ステップ結合、2(Da
		/// 					taConnectionType.PULSE)＝孤立点、
		/// 					3(DataConnectionType.NOINTP)＝結合なしを表す。)		</param>
		/// <returns>指定した時刻と結合タイプに対応するデータ値</returns>
		public float getData(OhTimePoint aT, ArrayList aDctVec)
		{
			// Holds the result for the non-throwing paths; the exact-hit paths inside each binary
			// search return directly instead.
			float lRet = 0.0F;  // 返り値(データ値)

			OhArrayList lArray = null;
			int lArraySize = 0;

			// One-element arrays stand in for out parameters: getDataPackArray fills slot 0 of
			// each, and the next two lines copy the sample list and its size back out.
			OhArrayList[] tmpArray = { lArray };
			int[] tmpArraySize = { lArraySize };
			int index = 0;
			getDataPackArray(tmpArray, tmpArraySize);
			lArray = tmpArray[0];
			lArraySize = tmpArraySize[0];

			// An empty port cannot answer any connection type, so the call fails here before any
			// sample is indexed.
			if(lArraySize <= 0)
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			// データが取得できなかった場合は例外を投げる。
				

			// lArraySizeは1以上。
			OhTimePoint lDataTimeStart = new OhTimePoint();
			 // The first and last sample times are copied rather than referenced, so later copy
			 // calls on these locals cannot alter the stored packs.
			 lDataTimeStart.copy(((OhDataPackFloat)lArray[0]).DataTime);
			OhTimePoint lDataTimeEnd = new OhTimePoint();
			 lDataTimeEnd.copy(((OhDataPackFloat)lArray[lArraySize-1]).DataTime);

			// 結合タイプを判定
			DataConnectionType lDct = (DataConnectionType)aDctVec[0];
			// Only the first element of aDctVec is read, and an empty list makes that read throw
			// before this branch. NOINTP and any other value fall to the final else and raise an
			// OhError.
			if (lDct == DataConnectionType.BROKENLINE) { 
				// 線形内挿
				if (aT.CompareTo(lDataTimeStart) <= 0) {
					// start_timeよりも小さい場合は、lArrayの先頭値を返します。
					lRet = ((OhDataPackFloat)lArray[0]).DataValue;
				}
				else if(aT.CompareTo(lDataTimeEnd) >= 0) {
					// last_timeより大きい場合は、lArrayの最後値を返します。
					lRet = ((OhDataPackFloat)lArray[lArraySize-1]).DataValue;
				}
				else {
					// 二分探索：indexA,indexBの間に指定時刻T1が存在したら、
					//			indexA,indexBの間を折半して更に探索する。
					int lPointIndexA = 0;			// 始点
					// The outer checks have already sent times at or before the first sample, or
					// at or after the last, to the end values. So here the first sample time is
					// below aT and the last is above it.
					int lPointIndexB = lArraySize-1;	// 終点
					OhTimePoint lPointTimeA = new OhTimePoint();			// 始点の時刻
					OhTimePoint lPointTimeB = new OhTimePoint();			// 終点の時刻
					lPointTimeA.copy(((OhDataPackFloat)lArray[lPointIndexA]).DataTime);
					lPointTimeB.copy(((OhDataPackFloat)lArray[lPointIndexB]).DataTime);
			
					// 中間点を求める
					while ((lPointIndexB - lPointIndexA) > 1) {
						// Each pass halves the bracket while keeping time[A] < aT < time[B], and
						// the loop stops when B = A + 1. Example with 5 samples: A=0, B=4, then
						// index 2; if that time is above aT, B becomes 2, and index 1 decides the
						// final pair.
						index = (lPointIndexB + lPointIndexA) / 2;		// 中間点
						OhTimePoint lMedianTime = new OhTimePoint();	// 中間点の時刻
						lMedianTime.copy(((OhDataPackFloat)lArray[index]).DataTime);
						
						// CompareTo is called up to twice per pass; an exact match leaves the
						// method at once with that sample's value.
						if (lMedianTime.CompareTo(aT) < 0) {
							// 探したい時刻に対して中間点の時刻が小さい場合
							// 始点を中間点に直す
							lPointIndexA = index;
							lPointTimeA.copy(lMedianTime);
						}
						else if (lMedianTime.CompareTo(aT) > 0) {
							// 探したい時刻に対して中間点の時刻が大きい場合
							// 終点を中間点に直す
							lPointIndexB = index;
							lPointTimeB.copy(lMedianTime);
						}
						else {
							// 探したい時刻と中間点の時刻が一致した場合
							return ((OhDataPackFloat)lArray[index]).DataValue;
						}
					}
						
					// 始点
					float lValueStart = ((OhDataPackFloat)lArray[lPointIndexA]).DataValue;
					// If the bracket has collapsed to one sample, its value is returned rather
					// than dividing by a zero-length span below.
					if(lPointIndexA == lPointIndexB)
						return lValueStart;
						//最後に二分探索で見つけた２点の時刻が同じである時は、始点の値を返す。

					float lValueEnd = 0.0F;
					lValueEnd = ((OhDataPackFloat)lArray[lPointIndexB]).DataValue;

			
					OhTimePoint lNewData = new OhTimePoint();
					lNewData.copy(aT);
					// This weights each end value by the time to the opposite end. Example: A at
					// 10 s with value 2 and B at 20 s with value 6; for aT = 15 s, (5·6 + 5·2) /
					// 10 = 4.
					lRet = (float)((OhTimePoint.sub(lNewData, lPointTimeA).toDouble() * lValueEnd 
						+OhTimePoint.sub(lPointTimeB, lNewData).toDouble() * lValueStart)
						/OhTimePoint.sub(lPointTimeB, lPointTimeA).toDouble());
				}
			}
			else if (lDct == DataConnectionType.STEP) { 
				// ステップ結合
				if (aT.CompareTo(lDataTimeStart) <= 0) {
					// 指定時刻が一番前の時には、lArrayの先頭値を返します。
					lRet = ((OhDataPackFloat)lArray[0]).DataValue;
				}
				else if(aT.CompareTo(lDataTimeEnd) >= 0) {
					// 指定時刻が一番後ろの時には、lArrayの最後値を返します。
					lRet = ((OhDataPackFloat)lArray[lArraySize-1]).DataValue;
				}
				else {
					// 二分探索：indexA,indexBの間に指定時刻T1が存在したら、
					//			indexA,indexBの間を折半して更に探索する。
					int lPointIndexA = 0;			// 始点
					// STEP uses the same bracketing as BROKENLINE; the only difference is which
					// value is picked once the pair is found.
					int lPointIndexB = lArraySize-1;	// 終点
					OhTimePoint lPointTimeA = new OhTimePoint();			// 始点の時刻
					OhTimePoint lPointTimeB = new OhTimePoint();			// 終点の時刻
					lPointTimeA.copy(((OhDataPackFloat)lArray[lPointIndexA]).DataTime);
					lPointTimeB.copy(((OhDataPackFloat)lArray[lPointIndexB]).DataTime);
			
					// 中間点を求める
					while ((lPointIndexB - lPointIndexA) > 1) {
						index = (lPointIndexB + lPointIndexA) / 2;		// 中間点
						OhTimePoint lMedianTime = new OhTimePoint();	// 中間点の時刻
						lMedianTime.copy(((OhDataPackFloat)lArray[index]).DataTime);
						
						if (lMedianTime.CompareTo(aT) < 0) {
							// 探したい時刻に対して中間点の時刻が小さい場合
							// 始点を中間点に直す
							lPointIndexA = index;
							lPointTimeA.copy(lMedianTime);
						}
						else if (lMedianTime.CompareTo(aT) > 0) {
							// 探したい時刻に対して中間点の時刻が大きい場合
							// 終点を中間点に直す
							lPointIndexB = index;
							lPointTimeB.copy(lMedianTime);
						}
						else {
							// 探したい時刻と中間点の時刻が一致した場合
							return ((OhDataPackFloat)lArray[index]).DataValue;
						}
					}
					// The later sample of the bracket supplies the value, so a sample's value
					// covers the interval ending at its own time. Example: samples at 0, 10 and 20
					// s with values 1, 2 and 3 give 2 at 5 s.
					lRet = ((OhDataPackFloat)lArray[lPointIndexB]).DataValue;
		
				}
			}
			else if (lDct == DataConnectionType.PULSE) { 
				// 孤立点
				if (aT.CompareTo(lDataTimeStart) < 0) {
					// 指定時刻が先頭より前の時には、0を返します。
					lRet = 0.0F;
				}
				else if(aT.CompareTo(lDataTimeEnd) > 0) {
					// 指定時刻が最後より後の時には、0を返します。
					lRet = 0.0F;
				}
				else {
					// 二分探索（OhArrayListが時刻について順序付けられていることを前提にしている）
					int lPointIndexA = 0;			// 始点
					// The range checks above use strict comparisons, so times equal to the first
					// or last sample also reach this search. After the loop, such a time matches A
					// or B exactly, and any time strictly between samples yields 0.
					int lPointIndexB = lArraySize-1;	// 終点
					OhTimePoint lPointTimeA = new OhTimePoint();			// 始点の時刻
					OhTimePoint lPointTimeB = new OhTimePoint();			// 終点の時刻
					lPointTimeA.copy(((OhDataPackFloat)lArray[lPointIndexA]).DataTime);
					lPointTimeB.copy(((OhDataPackFloat)lArray[lPointIndexB]).DataTime);
			
					// 始点と終点の間を折半して中間点を求める
					while ((lPointIndexB - lPointIndexA) > 1) {
						index = (lPointIndexB + lPointIndexA) / 2;		// 中間点
						OhTimePoint lMedianTime = new OhTimePoint();	// 中間点の時刻
						lMedianTime.copy(((OhDataPackFloat)lArray[index]).DataTime);
						
						// The bracket narrows just as in the other branches; only an exact time
						// match, here or against the final A or B below, produces a non-zero
						// result.
						if (lMedianTime.CompareTo(aT) < 0) {
							// 探したい時刻に対して中間点の時刻が小さい場合
							// 始点を中間点に直す
							lPointIndexA = index;
							lPointTimeA.copy(lMedianTime);
						}
						else if (lMedianTime.CompareTo(aT) > 0) {
							// 探したい時刻に対して中間点の時刻が大きい場合
							// 終点を中間点に直す
							lPointIndexB = index;
							lPointTimeB.copy(lMedianTime);
						}
						else {
							// 探したい時刻と中間点の時刻が一致した場合
							return ((OhDataPackFloat)lArray[index]).DataValue;
						}
					}
						
					// 探したい時刻が始点もしくは終点の時刻と一致した場合
					if (aT.CompareTo(lPointTimeA) == 0) {
						// 探したい時刻と始点の時刻が一致した場合
						lRet = ((OhDataPackFloat)lArray[lPointIndexA]).DataValue;
					}
					else if (aT.CompareTo(lPointTimeB) == 0) {
						// 探したい時刻と終点の時刻が一致した場合
						lRet = ((OhDataPackFloat)lArray[lPointIndexB]).DataValue;
					}
					else {
						// 探したい時刻がdataの範囲にないの場合
						lRet = 0.0F;
					}
				}
			}
			else {
				// 指定した結合タイプベクトルの値の異常
				throw new OhError("Illegal data_connection_type.", oPrintString("> "));
			}
			
			// Every non-throwing path that reaches here has assigned lRet in its branch.
			return lRet;
		} // getData(OhTimePoint aT, ArrayList aDctVec)


		/// <summary> 指定した時刻に対応するデータ値を求める </summary>
		/// <param name="aT">指定時刻</param>
		/// <returns>指定した時刻に対応するデータ値</returns>
		public float getData(OhTimePoint aT)
		{
			// Behaves like the BROKENLINE branch of the overload above, without a connection-type
			// argument; each exit returns directly rather than through a shared return.
			float lRet = 0.0F;  // 返り値(データ値)

			OhArrayList lArray = null;
			int lArraySize = 0;

			OhArrayList[] tmpArray = { lArray };
			int[] tmpArraySize = { lArraySize };
			int index = 0;
			getDataPackArray(tmpArray, tmpArraySize);
			lArray = tmpArray[0];
			lArraySize = tmpArraySize[0];
			

			// An empty sample list is an error here too. canYouGetPulseData instead returns false
			// in this case.
			if(lArraySize <= 0) 
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			// データが取得できなかった場合は例外を投げる。

			OhTimePoint lDataTimeStart = new OhTimePoint();
			 lDataTimeStart.copy(((OhDataPackFloat)lArray[0]).DataTime);
			OhTimePoint lDataTimeEnd = new OhTimePoint();
			 lDataTimeEnd.copy(((OhDataPackFloat)lArray[lArraySize-1]).DataTime);
			
			// 線形内挿
			if (aT.CompareTo(lDataTimeStart) <= 0) {
				// start_timeよりも小さい場合は、lArrayの先頭値を返します。
				return ((OhDataPackFloat)lArray[0]).DataValue;
			}
			else if(aT.CompareTo(lDataTimeEnd) >= 0) {
				// last_timeより大きい場合は、lArrayの最後値を返します。
				return ((OhDataPackFloat)lArray[lArraySize-1]).DataValue;
			}
			else {
				// 二分探索（OhArrayListが時刻について順序付けられていることを前提にしている）
				int lPointIndexA = 0;			// 始点
				// At this point the first sample time is below aT and the last is above it, so the
				// two ends bracket aT strictly.
				int lPointIndexB = lArraySize-1;	// 終点

				OhTimePoint lPointTimeA = new OhTimePoint();			// 始点の時刻
				OhTimePoint lPointTimeB = new OhTimePoint();			// 終点の時刻
				lPointTimeA.copy(((OhDataPackFloat)lArray[lPointIndexA]).DataTime);
				lPointTimeB.copy(((OhDataPackFloat)lArray[lPointIndexB]).DataTime);

				// 中間点を求める
				while ((lPointIndexB - lPointIndexA) > 1) {
					// The midpoint index always lies strictly between A and B, so it never equals
					// either end, and both ends stay valid indices.
					index = (lPointIndexB + lPointIndexA) / 2;		// 中間点
					OhTimePoint lMedianTime = new OhTimePoint();	// 中間点の時刻
					lMedianTime.copy(((OhDataPackFloat)lArray[index]).DataTime);
					
					if (lMedianTime.CompareTo(aT) < 0) {
						// 探したい時刻に対して中間点の時刻が小さい場合
						// 始点を中間点に直す
						lPointIndexA = index;
						lPointTimeA.copy(lMedianTime);
					}
					else if (lMedianTime.CompareTo(aT) > 0) {
						// 探したい時刻に対して中間点の時刻が大きい場合
						// 終点を中間点に直す
						lPointIndexB = index;
						lPointTimeB.copy(lMedianTime);
					}
					else {
						// 探したい時刻と中間点の時刻が一致した場合
						return ((OhDataPackFloat)lArray[index]).DataValue;
					}
				}

				// 始点
				float lValueStart = ((OhDataPackFloat)lArray[lPointIndexA]).DataValue;
				if (lPointIndexA == lPointIndexB)
					return lValueStart;
				// 最後に二分探索で見つけた２点の時刻が同じである時は、始点の値を返す。

				float lValueEnd = 0.0F;
				//終点
				lValueEnd = ((OhDataPackFloat)lArray[lPointIndexB]).DataValue;
			
				OhTimePoint lNewData = new OhTimePoint();
				lNewData.copy(aT);
				// This is the same two-point weighting as the BROKENLINE branch. Example: B at 20
				// s with value 6 and A at 10 s with value 2 give 4 at 15 s.
				lRet = (float)((OhTimePoint.sub(lNewData, lPointTimeA).toDouble() * lValueEnd 
					+OhTimePoint.sub(lPointTimeB, lNewData).toDouble() * lValueStart)
					/OhTimePoint.sub(lPointTimeB, lPointTimeA).toDouble());

				return lRet;
			}
		} // getData(OhTimePoint aT)
		
		/// <summary> 指定した時刻に対応するデータ値を求める </summary>
		/// <param name="aT">指定時刻</param>
		/// <param name="aDataValue">指定した時刻に対応するデータ値格納先</param>
		/// <param name="aDctVec">	結合タイプベクトル(先頭の要素を採用する。
		/// 					それぞれの値が0(DataConnectionType.BROKENLINE)＝折れ線結
		/// 					合、1(DataConnectionType.STEP)＝ステップ結合、2(Da
		/// 					taConnectionType.PULSE)＝孤立点、
		/// 					3(DataConnectionType.NOINTP)＝結合なしを表す。)		</param>
		public void setData(OhTimePoint aT, float[] aDataValue, ArrayList aDctVec)
		{
			// aDataValue must have at least one element; only slot 0 is written, and any error
			// from getData propagates unchanged.
			aDataValue[0] = getData(aT, aDctVec);
		} // setData(OhTimePoint aT, float[] aDataValue, ArrayList aDctVec)
		
		/// <summary> 指定した時刻に対応するデータ値を求める </summary>
		/// <param name="aT">指定時刻</param>
		/// <param name="aDataValue">指定した時刻に対応するデータ値格納先</param>
		public void setData(OhTimePoint aT, float[] aDataValue)
		{
			// Same as the overload above, but always uses linear interpolation through
			// getData(aT).
			aDataValue[0] = getData(aT);
		} // setData(OhTimePoint aT, float[] aDataValue)


		/// <summary> 指定した時刻区間と結合タイプに対応したデータの合計値を求める </summary>
		/// <param name="aT1">指定時刻1</param>
		/// <param name="aT2">指定時刻2</param>
		/// <param name="aDctVec">	結合タイプベクトル(先頭の要素を採用する。
		/// 					それぞれの値が0(DataConnectionType.BROKENLINE)＝折れ線結
		/// 					合、1(DataConnectionType.STEP)＝ステップ結合、2(Da
		/// 					taConnectionType.PULSE)＝孤立点、
		/// 					3(DataConnectionType.NOINTP)＝結合なしを表す。)		</param>
		/// <returns>指定した時刻区間と結合タイプに対応したデータの合計値</returns>
		public float getDataSum(OhTimePoint aT1, OhTimePoint aT2, ArrayList aDctVec)
		{
			float lDataValue = 0.0F;  // データ値(返り値)

			// Equal times give a zero sum before any data is fetched, so this case succeeds even
			// on an empty port.
			if (aT1.CompareTo(aT2) == 0) return lDataValue;
			
			OhTimePoint lTmp = null;
			// The bounds are swapped so the interval runs forward; the sum keeps its sign and is
			// not negated for reversed input.
			if (aT1.CompareTo(aT2) > 0) { // aT1,aT2が反対の場合swap
				lTmp = aT1;
				aT1 = aT2;
				aT2 = lTmp;
			}

			OhArrayList lArray = null;
			int lArraySize = 0;
			
			OhArrayList[] tmpArray = { lArray };
			int[] tmpArraySize = { lArraySize };
			int index = 0;
			getDataPackArray(tmpArray, tmpArraySize);
			lArray = tmpArray[0];
			lArraySize = tmpArraySize[0];

			// At least two samples are needed so that every segment has two ends; a single sample
			// throws even for PULSE.
			if(lArraySize <= 1)  // データ数が1以下では計算できない。
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			// lArraySizeは2以上。

			IOhTimePointImmutable lDataTimeStart = ((OhDataPackFloat)lArray[0]).DataTime;
			// These two variables are later reassigned to the bracket times of aT1, holding
			// references to the stored times rather than copies.
			IOhTimePointImmutable lDataTimeEnd = ((OhDataPackFloat)lArray[lArraySize-1]).DataTime;
			
			// Both bounds must lie inside the sampled span, with the ends counted as inside, so
			// the stepping loops below never run past the last index.
			if (aT1.CompareTo(lDataTimeStart) < 0 || aT2.CompareTo(lDataTimeEnd) > 0) {
				// 入力データ時刻は範囲外
				throw new ArgumentException("Illegal aT1 or aT2.");
			}

			// 結合タイプを判定
			DataConnectionType lDct = (DataConnectionType)aDctVec[0];
			if (lDct == DataConnectionType.BROKENLINE) { 
				float lValueBefore = 0.0F;  // １つ前のデータ値(最初は開始時刻におけるデータ値)
				float lValueStart = 0.0F;   // 始点のデータ値
				float lValueEnd = 0.0F;     // 終点のデータ値

				// 二分探索でaT1を挟む始点と終点を求める
				int lPointIndexA = 0;			// 始点
				// This search brackets aT1 rather than aT2; the integration then walks forward
				// sample by sample from B.
				int lPointIndexB = lArraySize-1;	// 終点
				while ((lPointIndexB - lPointIndexA) > 1) {
					index = (lPointIndexA + lPointIndexB) / 2;		// 中間点
					IOhTimePointImmutable lMedianTime = ((OhDataPackFloat)lArray[index]).DataTime;
					if (lMedianTime.CompareTo(aT1) < 0) {
						lPointIndexA = index;
						lDataTimeStart = lMedianTime;
					}
					else if (lMedianTime.CompareTo(aT1) > 0) {
						lPointIndexB = index;
						lDataTimeEnd = lMedianTime;
					}
					else {
						// aT1と中間点の時刻が一致した場合は、中間点を終点とする
						lPointIndexB = index;
						// The midpoint is always strictly above A, so index - 1 is a valid index.
						// Making the hit the right end means the interpolation below yields
						// exactly that sample's value.
						lPointIndexA = index - 1;
						lDataTimeEnd = lMedianTime;
						lDataTimeStart = ((OhDataPackFloat)lArray[lPointIndexA]).DataTime;
						break;
					}
				}
				lValueStart = ((OhDataPackFloat)lArray[lPointIndexA]).DataValue;
				lValueEnd = ((OhDataPackFloat)lArray[lPointIndexB]).DataValue;
				// A and B cannot be equal after the search, because the loop stops at B = A + 1
				// and an exact hit sets A = B - 1.
				if (lPointIndexA == lPointIndexB) {
					lValueBefore = lValueStart;
				}
				else {
					// aT1におけるデータ値を内挿する
					lValueBefore = (float)((OhTimePoint.sub(aT1, lDataTimeStart).toDouble() * lValueEnd
						+ OhTimePoint.sub(lDataTimeEnd, aT1).toDouble() * lValueStart)
						/ OhTimePoint.sub(lDataTimeEnd, lDataTimeStart).toDouble());
				}

				// 台形則で積算する
				IOhTimePointImmutable lTimeBefore = aT1;
				// Example: samples (0 s, 0), (10 s, 10), (20 s, 20) with aT1 = 5 and aT2 = 15. The
				// search leaves B = 1, so lValueBefore = 5. The loop adds (5 + 10)·5/2 = 37.5 and
				// moves lTime to 20 s.
				index = lPointIndexB;
				IOhTimePointImmutable lTime = lDataTimeEnd;
				float lValue = lValueEnd;
				// Each pass adds the trapezoid from the previous point to the next sample. The
				// loop exits at the first sample at or after aT2, which exists because aT2 is no
				// later than the last sample.
				while (lTime.CompareTo(aT2) < 0) {
					lDataValue += (float)((lValueBefore + lValue) * OhTimePoint.sub(lTime, lTimeBefore).toDouble() / 2);
					lTimeBefore = lTime;
					lValueBefore = lValue;
					index++;
					lTime = ((OhDataPackFloat)lArray[index]).DataTime;
					lValue = ((OhDataPackFloat)lArray[index]).DataValue;
				}
				// aT2におけるデータ値を内挿して最後の区間を加える
				lValue = (float)((lValueBefore * OhTimePoint.sub(lTime, aT2).toDouble()
					+ lValue * OhTimePoint.sub(aT2, lTimeBefore).toDouble())
					/ OhTimePoint.sub(lTime, lTimeBefore).toDouble());
				// Continuing the example: the value at 15 s interpolates to 15, and the tail adds
				// (10 + 15)·5/2 = 62.5, giving 100, the exact area under the line.
				lDataValue += (float)((lValueBefore + lValue) * OhTimePoint.sub(aT2, lTimeBefore).toDouble() / 2);
			}
			else if (lDct == DataConnectionType.STEP) { 
				// 二分探索でaT1を挟む始点と終点を求める
				int lPointIndexA = 0;			// 始点
				int lPointIndexB = lArraySize-1;	// 終点
				while ((lPointIndexB - lPointIndexA) > 1) {
					index = (lPointIndexA + lPointIndexB) / 2;		// 中間点
					IOhTimePointImmutable lMedianTime = ((OhDataPackFloat)lArray[index]).DataTime;
					if (lMedianTime.CompareTo(aT1) < 0) {
						lPointIndexA = index;
						lDataTimeStart = lMedianTime;
					}
					else if (lMedianTime.CompareTo(aT1) > 0) {
						lPointIndexB = index;
						lDataTimeEnd = lMedianTime;
					}
					else {
						// Only the right-end time is updated on a hit; STEP reads just
						// lDataTimeEnd and the value at B.
						lPointIndexB = index;
						lPointIndexA = index - 1;
						lDataTimeEnd = lMedianTime;
						break;
					}
				}
				// Each segment (lTimeBefore, lTime] is charged at the value of its right-end
				// sample, matching getData's STEP rule.
				IOhTimePointImmutable lTime = lDataTimeEnd;
				index = lPointIndexB;
				float lValue = ((OhDataPackFloat)lArray[index]).DataValue;
				IOhTimePointImmutable lTimeBefore = aT1;
				while (lTime.CompareTo(aT2) < 0) {
					// Example: samples (0 s, 1), (10 s, 2), (20 s, 3) with aT1 = 5 and aT2 = 15.
					// The loop adds 2·5 = 10, then stops at 20 s, where the value is 3.
					lDataValue += (float)(lValue * OhTimePoint.sub(lTime, lTimeBefore).toDouble());
					lTimeBefore = lTime;
					index++;
					lTime = ((OhDataPackFloat)lArray[index]).DataTime;
					lValue = ((OhDataPackFloat)lArray[index]).DataValue;
				}
				if (aT2.CompareTo(lTime) <= 0) {
					// Continuing the example: the last partial segment adds 3·(15 − 10) = 15, for
					// a total of 25.
					lDataValue += (float)(lValue * OhTimePoint.sub(aT2, lTimeBefore).toDouble());
				}
			}
			else if (lDct == DataConnectionType.PULSE) { 
				// 二分探索でaT1の位置を求める
				int lPointIndexA = 0;			// 始点
				// Without an exact hit, B ends at the first sample strictly after aT1. This holds
				// because B only moves to midpoints later than aT1, and the last sample is later
				// than aT1 once aT1 < aT2.
				int lPointIndexB = lArraySize-1;	// 終点
				while ((lPointIndexB - lPointIndexA) > 1) {
					index = (lPointIndexA + lPointIndexB) / 2;		// 中間点
					IOhTimePointImmutable lMedianTime = ((OhDataPackFloat)lArray[index]).DataTime;
					if (lMedianTime.CompareTo(aT1) < 0) {
						lPointIndexA = index;
						lDataTimeStart = lMedianTime;
					}
					else if (lMedianTime.CompareTo(aT1) > 0) {
						lPointIndexB = index;
						lDataTimeEnd = lMedianTime;
					}
					else {
						// After an exact hit, the pulse at aT1 is skipped: the sum starts after it.
						lPointIndexB = index + 1;
						// The hit index is strictly below B, which is at most the last index, so
						// index + 1 stays within the list.
						break;
					}
				}
				float lValue = 0.0F;
				// Pulses after aT1 are counted from lPointIndexB on while their time is <= aT2;
				// the sum is a count of values, not an area.
				for (index = lPointIndexB; index < lArraySize; index++) {
					// Example: pulses at 0, 10 and 20 s with values 1, 2 and 3, over aT1 = 0 and
					// aT2 = 20. The search leaves B = 1, so the sum is 2 + 3 = 5; the pulse at aT1
					// itself is not counted.
					IOhTimePointImmutable lTime = ((OhDataPackFloat)lArray[index]).DataTime;
					lValue = ((OhDataPackFloat)lArray[index]).DataValue;
					if (lTime.CompareTo(aT2) > 0) {
						break;
					}
					lDataValue += lValue;
				}
			}
			else {
				// 指定した結合タイプベクトルの要素が０，１，２以外だったときの例外
				throw new ArgumentException("Illegal data_connection_type.");
			}
			
			// The result carries no division by time; getMeanData turns it into a rate.
			return lDataValue;
		} // getDataSum(OhTimePoint aT1, OhTimePoint aT2, ArrayList aDctVec)
		
		/// <summary> 指定した時刻区間に対応したデータの合計値を求める </summary>
		/// <param name="aT1">指定時刻1</param>
		/// <param name="aT2">指定時刻2</param>
		/// <returns>指定した時刻区間に対応したデータの合計値</returns>
		public float getDataSum(OhTimePoint aT1, OhTimePoint aT2)
		{
			float lDataValue = 0.0F;  // データ値(返り値)

			// As in the overload above, equal bounds return 0 before the sample list is read.
			if (aT1.CompareTo(aT2) == 0) return lDataValue;
			
			OhTimePoint lTmp = null;
			if (aT1.CompareTo(aT2) > 0) { // aT1,aT2が反対の場合swap
				lTmp = aT1;
				aT1 = aT2;
				aT2 = lTmp;
			}
			
			OhArrayList lArray = null;
			int lArraySize = 0;
			
			OhArrayList[] tmpArray = { lArray };
			int[] tmpArraySize = { lArraySize };
			int index = 0;
			getDataPackArray(tmpArray, tmpArraySize);
			lArray = tmpArray[0];
			lArraySize = tmpArraySize[0];


			if(lArraySize <= 1)  // データ数が1以下では計算できない。
				throw new OhError("Error in Get_Data", oPrintString(" >"));
			// lArraySizeは2以上。

			OhTimePoint lDataTimeStart = new OhTimePoint();
			 // Same trapezoid integration as the BROKENLINE branch of the overload above. Here the
			 // bracket and stepping times are OhTimePoint copies updated with copy, instead of
			 // references to stored times.
			 lDataTimeStart.copy(((OhDataPackFloat)lArray[0]).DataTime);
			OhTimePoint lDataTimeEnd = new OhTimePoint(); 
			 lDataTimeEnd.copy(((OhDataPackFloat)lArray[lArraySize-1]).DataTime);
			if (aT1.CompareTo(lDataTimeStart) < 0 || aT2.CompareTo(lDataTimeEnd) > 0) {
				// 入力データ時刻は範囲外
				throw new ArgumentException("Illegal aT1 or aT2.");
			}
			

    		// 線形内挿
			float lValueBefore = 0.0F;  // １つ前のデータ値(最初は開始時刻におけるデータ値)
			float lValueStart = 0.0F;   // 始点のデータ値
			float lValueEnd = 0.0F;     // 終点のデータ値

			// 二分探索でaT1を挟む始点と終点を求める
			int lPointIndexA = 0;			// 始点
			int lPointIndexB = lArraySize-1;	// 終点
			// This finds the pair of samples around aT1 so the starting value can be interpolated;
			// the invariants match the BROKENLINE branch of the three-argument overload.
			while ((lPointIndexB - lPointIndexA) > 1) {
				index = (lPointIndexA + lPointIndexB) / 2;		// 中間点
				OhTimePoint lMedianTime = new OhTimePoint();	// 中間点の時刻
				lMedianTime.copy(((OhDataPackFloat)lArray[index]).DataTime);
				if (lMedianTime.CompareTo(aT1) < 0) {
					lPointIndexA = index;
					lDataTimeStart.copy(lMedianTime);
				}
				else if (lMedianTime.CompareTo(aT1) > 0) {
					lPointIndexB = index;
					lDataTimeEnd.copy(lMedianTime);
				}
				else {
					// aT1と中間点の時刻が一致した場合は、中間点を終点とする
					lPointIndexB = index;
					// index - 1 is never negative, because the midpoint is always above A.
					lPointIndexA = index - 1;
					lDataTimeEnd.copy(lMedianTime);
					lDataTimeStart.copy(((OhDataPackFloat)lArray[lPointIndexA]).DataTime);
					break;
				}
			}
			lValueStart = ((OhDataPackFloat)lArray[lPointIndexA]).DataValue;
			lValueEnd = ((OhDataPackFloat)lArray[lPointIndexB]).DataValue;
			if (lPointIndexA == lPointIndexB) {
				lValueBefore = lValueStart;
			}
			else {
				// aT1におけるデータ値を内挿する
				lValueBefore = (float)((OhTimePoint.sub(aT1, lDataTimeStart).toDouble() * lValueEnd
					+ OhTimePoint.sub(lDataTimeEnd, aT1).toDouble() * lValueStart)
					/ OhTimePoint.sub(lDataTimeEnd, lDataTimeStart).toDouble());
			}

			// 台形則で積算する
			OhTimePoint lTimeBefore = new OhTimePoint();
			lTimeBefore.copy(aT1);
			index = lPointIndexB;
			OhTimePoint lTime = new OhTimePoint();
			lTime.copy(lDataTimeEnd);
			float lValue = lValueEnd;
			// The loop walks forward until the first sample at or after aT2, adding one trapezoid
			// per segment; the range check above keeps index within the list.
			while (lTime.CompareTo(aT2) < 0) {
				lDataValue += (float)((lValueBefore + lValue) * OhTimePoint.sub(lTime, lTimeBefore).toDouble() / 2);
				lTimeBefore.copy(lTime);
				lValueBefore = lValue;
				index++;
				lTime.copy(((OhDataPackFloat)lArray[index]).DataTime);
				lValue = ((OhDataPackFloat)lArray[index]).DataValue;
			}
			// aT2におけるデータ値を内挿して最後の区間を加える
			lValue = (float)((lValueBefore * OhTimePoint.sub(lTime, aT2).toDouble()
				+ lValue * OhTimePoint.sub(aT2, lTimeBefore).toDouble())
				/ OhTimePoint.sub(lTime, lTimeBefore).toDouble());
			// The final partial trapezoid runs from the last passed sample to aT2, using the value
			// interpolated at aT2.
			lDataValue += (float)((lValueBefore + lValue) * OhTimePoint.sub(aT2, lTimeBefore).toDouble() / 2);

			return lDataValue;
		} // getDataSum(OhTimePoint aT1, OhTimePoint aT2)


		/// <summary> 指定した時刻にパルスデータが存在するかどうか返す。  </summary>
		/// <param name="aT">			指定時刻 </param>
		/// <param name="aDataValue">	データ値の格納先 </param>
		/// <returns>時刻aTにパルスデータがあるならばtrue、それ以外はfalse </returns>
		public bool canYouGetPulseData(OhTimePoint aT, float[] aDataValue)
		{
			OhArrayList lArray=null;
			int lArraySize = 0;
			
			OhArrayList[] tmpArray = { lArray };
			int[] tmpArraySize = { lArraySize };
			getDataPackArray(tmpArray, tmpArraySize);
			lArray = tmpArray[0];
			lArraySize = tmpArraySize[0];

			// No samples means no pulse can exist, so this returns false rather than throwing.
			if(lArraySize <= 0) return false;  // データが取得できなかった。

			OhTimePoint lDataTimeStart = new OhTimePoint();
			 lDataTimeStart.copy(((OhDataPackFloat)lArray[0]).DataTime);
			OhTimePoint lDataTimeEnd = new OhTimePoint();
			 lDataTimeEnd.copy(((OhDataPackFloat)lArray[lArraySize-1]).DataTime);
			// aTと各時刻を比較して探索する．
			if (aT.CompareTo(lDataTimeStart) < 0 || aT.CompareTo(lDataTimeEnd) > 0) {
				// データ範囲外
				return false;
			}

			OhTimePoint lTime1 = new OhTimePoint();
			OhTimePoint lTime2 = new OhTimePoint();
			float lValue1 = 0.0F;
			float lValue2 = 0.0F;

			lTime1.copy(lDataTimeStart);
			lValue1 = ((OhDataPackFloat)lArray[0]).DataValue;
			// A hit on the very first sample is handled before the loop, which starts at index 1.
			if (aT.CompareTo(lTime1) == 0) {
				aDataValue[0] = lValue1;
				return true;
			}

			bool lRetValue = false;
			// Because the samples are sorted, the scan can stop at the first sample later than aT
			// (no pulse) or at an exact match, which writes the value into aDataValue[0].
			for (int lIndex=1; lIndex<lArraySize; lIndex++) {
				lTime2.copy(lTime1);
				lValue2 = lValue1;
				lTime1.copy(((OhDataPackFloat)lArray[lIndex]).DataTime);
				lValue1 = ((OhDataPackFloat)lArray[lIndex]).DataValue;
				if (lTime1.CompareTo(aT) > 0) {
					lRetValue = false;
					break;
				}
				if (lTime1.CompareTo(aT) == 0) {
					aDataValue[0] = lValue1;
					lRetValue = true;
					break;
				}
			}

			// If the loop ends without either break, aT was not found, so false is returned and
			// aDataValue is left untouched.
			return lRetValue;
		} // canYouGetPulseData(OhTimePoint aT, float[] aDataValue)

		/// <summary> 平均値を求める </summary>
		/// <param name="aT1">指定時刻1</param>
		/// <param name="aT2">指定時刻2</param>
		/// <param name="aDctVec">	結合タイプベクトル(先頭の要素を採用する。
		/// 					それぞれの値が0(DataConnectionType.BROKENLINE)＝折れ線結
		/// 					合、1(DataConnectionType.STEP)＝ステップ結合、2(Da
		/// 					taConnectionType.PULSE)＝孤立点、
		/// 					3(DataConnectionType.NOINTP)＝結合なしを表す。)		</param>
		/// <returns>求めた平均値</returns>
		public float getMeanData(OhTimePoint aT1, OhTimePoint aT2, ArrayList aDctVec)
		{
			// Equal bounds fall back to the point value, because the interval length would be
			// zero. Otherwise the sum is divided by |aT2 − aT1|, so bound order does not matter.
			// Example: the broken-line sum of 100 over 5–15 s gives a mean of 10.
			if (aT2.CompareTo(aT1)==0)
				return getData(aT2, aDctVec);
			else
				return (getDataSum(aT1, aT2, aDctVec) / (float)Math.Abs(OhTimePoint.sub(aT2, aT1).toDouble()));
		}

		/// <summary> 平均値を求める </summary>
		/// <param name="aT1">指定時刻1</param>
		/// <param name="aT2">指定時刻2</param>
		/// <returns>求めた平均値</returns>
		public float getMeanData(OhTimePoint aT1, OhTimePoint aT2)
		{
			// Same as the overload above, but always uses linear interpolation and trapezoid
			// summation.
			if (aT2.CompareTo(aT1)==0)
				return getData(aT2);
			else
				return (getDataSum(aT1, aT2) / (float)Math.Abs(OhTimePoint.sub(aT2, aT1).toDouble()));
		}

	}
}
