/*
 * Reads an int-typed received port at one time point or over a time span. Each query gets the
 * port's packs from getDataPackArray and finds the query time with a binary search, which relies
 * on the packs being in ascending time order. It then applies the connection type in the first
 * element of aDctVec: BROKENLINE interpolates linearly, STEP takes the first pack at or after the
 * time, and PULSE is nonzero only at pack times. getDataSum integrates over a span and getMeanData
 * divides that sum by the span length. The overloads without aDctVec always use broken-line
 * interpolation.
 */
using System;
using System.Collections;


namespace OhymosNet
{
  public class OhReceiveInt : OhReceivePort
  {
    #region value

    public override void init(string aPortName, int aPortNum)
		{
		  base.init(aPortName, aPortNum);
		}

    /// <summary>
    /// Constructor is defined without any argument.
    /// Use <code>init()</code> method after using this constructor to initialize instance.
    /// </summary>
    public OhReceiveInt() 
	 {
	   _className = "OhReceiveInt";
	 }

    /// <summary>
    /// Constructor is defined with two arguments.
    /// The first argument shows the port name to be received. And the second argument shows 
    /// the port number of the port, <code>aPortName</code>.
    /// </summary>
    public OhReceiveInt(string aPortName,int aPortNumber)
	      :base(aPortName,aPortNumber)
	 {
	   _className = "OhReceiveInt";
	 }

    #endregion value

    #region abstract

    public override String DataType
    {
      get
	      {
	        return "int";
	      }
    }

    /// <summary>
    /// Returns the value at aT under the connection type in aDctVec[0]. It throws OhError when the
    /// port has no packs or the type is not one of the three handled ones. Outside the
    /// first-to-last range, BROKENLINE and STEP hold the end values and PULSE gives 0.
    /// </summary>
    public int getData(OhTimePoint aT, ArrayList aDctVec)
	 {
	   int result=0;

	   OhArrayList datapacks = null;
	   int numDatapack=0;
	   // getDataPackArray reports its results through these one-element arrays, which act as out
	   // parameters. The pack list and its count are read back from element 0 after the call.
	   OhArrayList[] ohdatapacks={datapacks};
	   int[] numDatapacks={numDatapack};
	   int index=0;
	   getDataPackArray(ohdatapacks,numDatapacks);
	   
	   datapacks=ohdatapacks[0];
	   numDatapack=numDatapacks[0];

	   // DataPackArray has to be over 0. 
	   // else, OhError is thrown.
	   if(!(numDatapack > 0)) throw new OhError("Error in Get_Data", oPrintString(" >"));
	      
	   
	   // These are copies of the first and last pack times, which bound the search and the
	   // clamping below.
	   OhTimePoint start_time=new OhTimePoint();
	   start_time.copy(((OhDataPackInt)datapacks[0]).DataTime);
	   OhTimePoint end_time=new OhTimePoint();
	   end_time.copy(((OhDataPackInt)datapacks[numDatapack-1]).DataTime);
	   
	   #region Define the Data with re.
	   
	   // Only the first element of aDctVec is read.
	   DataConnectionType dct=(DataConnectionType)aDctVec[0];
      if(dct == DataConnectionType.BROKENLINE){

         // At or before the first pack the first value is returned, and at or after the last pack
         // the last value, so no extrapolation happens.
         if(aT.CompareTo(start_time) <= 0) {
	       result = ((OhDataPackInt)datapacks[0]).DataValue;
		 } else if(aT.CompareTo(end_time) >= 0){
	       result = ((OhDataPackInt)datapacks[numDatapack-1]).DataValue;
		 } else {
	       int tmp_start_index = 0;
	       int tmp_end_index = numDatapack-1;

	       OhTimePoint tmp_start_time=new OhTimePoint();
	       tmp_start_time.copy(((OhDataPackInt)datapacks[tmp_start_index]).DataTime);
	       OhTimePoint tmp_end_time=new OhTimePoint();
	       tmp_end_time.copy(((OhDataPackInt)datapacks[tmp_end_index]).DataTime);
                
	       // Invariant: time[tmp_start_index] < aT < time[tmp_end_index], because both end cases
	       // were handled above. The loop stops when the indices are adjacent. Example: packs at
	       // 0,10,20,30,40 and aT=25 give mid 2 (20<25, start=2), then mid 3 (30>25, end=3),
	       // leaving the bracket 20..30.
	       while(tmp_end_index-tmp_start_index>1){
                 index = (tmp_end_index+tmp_start_index)/2;
		       OhTimePoint tmp_t=new OhTimePoint();
		       tmp_t.copy(((OhDataPackInt)datapacks[index]).DataTime);

		       
		       if(tmp_t.CompareTo(aT) < 0){
		         tmp_start_index = index;
		         tmp_start_time.copy(tmp_t);
		       } else if(tmp_t.CompareTo(aT) > 0){
		         tmp_end_index = index;
		         tmp_end_time.copy(tmp_t);
		       } else {
                  // On an exact hit the pack's value is returned at once and the interpolation is
                  // skipped.
                  return ((OhDataPackInt)datapacks[index]).DataValue;
		       }
	       }

	       int s_value = ((OhDataPackInt)datapacks[tmp_start_index]).DataValue;
	       if(tmp_start_index == tmp_end_index) return s_value;
	            
	       int e_value = ((OhDataPackInt)datapacks[tmp_end_index]).DataValue;
	            
	       OhTimePoint my_t=new OhTimePoint();
	       my_t.copy(aT);
	            
	       // Distance-weighted interpolation ((aT-ts)*ve + (te-aT)*vs)/(te-ts), truncated by the
	       // int cast. Example: packs (0,10) and (4,30) with aT=1 give (1*30 + 3*10)/4 = 15.
	       result = (int)((OhTimePoint.sub(my_t,tmp_start_time).toDouble()*e_value+OhTimePoint.sub(tmp_end_time,my_t).toDouble()*s_value)/(OhTimePoint.sub(tmp_end_time,tmp_start_time).toDouble()));
	            
         }
      } else if(dct == DataConnectionType.STEP){

      // STEP clamps outside the range the same way as BROKENLINE.
      if(aT.CompareTo(start_time) <= 0) {
	       result = ((OhDataPackInt)datapacks[0]).DataValue;
		 } else if(aT.CompareTo(end_time) >= 0){
	       result = ((OhDataPackInt)datapacks[numDatapack-1]).DataValue;
		 } else {
	       int tmp_start_index = 0;
	       int tmp_end_index = numDatapack-1;

	       OhTimePoint tmp_start_time=new OhTimePoint();
	       tmp_start_time.copy(((OhDataPackInt)datapacks[tmp_start_index]).DataTime);
	       OhTimePoint tmp_end_time=new OhTimePoint();
	       tmp_end_time.copy(((OhDataPackInt)datapacks[tmp_end_index]).DataTime);
                
	       while(tmp_end_index-tmp_start_index>1){
                index = (tmp_end_index+tmp_start_index)/2;
		       OhTimePoint tmp_t=new OhTimePoint();
		       tmp_t.copy(((OhDataPackInt)datapacks[index]).DataTime);

		       
		       if(tmp_t.CompareTo(aT) < 0){
		         tmp_start_index = index;
		         tmp_start_time.copy(tmp_t);
		       } else if(tmp_t.CompareTo(aT) > 0){
		         tmp_end_index = index;
		         tmp_end_time.copy(tmp_t);
		       } else {
                  return ((OhDataPackInt)datapacks[index]).DataValue;
		       }
	       }

	       // Between packs, STEP yields the value of the later pack of the bracket. Example: packs
	       // (0,5) and (10,8) with aT=3 give 8.
	       result = ((OhDataPackInt)datapacks[tmp_end_index]).DataValue;
         }
      } else if(dct == DataConnectionType.PULSE){

      // A pulse is nonzero only exactly at a pack time, the first and last included. Times beyond
      // either end give 0.
      if(aT.CompareTo(start_time) < 0) {
	       result = 0;
		 } else if(aT.CompareTo(end_time) > 0){
	       result = 0;
		 } else {
	       int tmp_start_index = 0;
	       int tmp_end_index = numDatapack-1;

	       OhTimePoint tmp_start_time=new OhTimePoint();
	       tmp_start_time.copy(((OhDataPackInt)datapacks[tmp_start_index]).DataTime);
	       OhTimePoint tmp_end_time=new OhTimePoint();
	       tmp_end_time.copy(((OhDataPackInt)datapacks[tmp_end_index]).DataTime);
                
	       while(tmp_end_index-tmp_start_index>1){
                 index = (tmp_end_index+tmp_start_index)/2;
		       OhTimePoint tmp_t=new OhTimePoint();
		       tmp_t.copy(((OhDataPackInt)datapacks[index]).DataTime);

		       
		       if(tmp_t.CompareTo(aT) < 0){
		         tmp_start_index = index;
		         tmp_start_time.copy(tmp_t);
		       } else if(tmp_t.CompareTo(aT) > 0){
		         tmp_end_index = index;
		         tmp_end_time.copy(tmp_t);
		       } else {
                  return ((OhDataPackInt)datapacks[index]).DataValue;
		        }
	       }

	       // After the search, aT equals one of the two packs, or lies between them and yields 0.
	       if(aT.CompareTo(tmp_start_time) == 0) result = ((OhDataPackInt)datapacks[tmp_start_index]).DataValue;
	       else if(aT.CompareTo(tmp_end_time) == 0) result = ((OhDataPackInt)datapacks[tmp_end_index]).DataValue;
	       else result = 0;
	            
         }
      } else {
          // Any other connection type raises OhError here, while getDataSum raises
          // ArgumentException for the same case.
          throw new  OhError("Illegal data_connection_type.", oPrintString("> "));
         }
	  
      #endregion re

	   return result;
	 }

    /// <summary>
    /// Broken-line lookup without a connection-type argument. It follows the same steps as the
    /// BROKENLINE branch of the overload above.
    /// </summary>
    public int getData(OhTimePoint aT) {
	   int result=0;

	   OhArrayList datapacks = null;
	   int numDatapack=0;
	   
	   OhArrayList[] ohdatapacks={datapacks};
	   int[] numDatapacks={numDatapack};
      
	   int index=0;
      

	   getDataPackArray(ohdatapacks,numDatapacks);
	   
	   datapacks=ohdatapacks[0];
	   numDatapack=numDatapacks[0];

	   // DataPackArray has to be over 0. 
	   // else, OhError is thrown.
	   if(!(numDatapack > 0)) throw new OhError("Error in Get_Data", oPrintString(" >"));
      
	   OhTimePoint start_time=new OhTimePoint();
	   start_time.copy(((OhDataPackInt)datapacks[0]).DataTime);
	   OhTimePoint end_time=new OhTimePoint();
	   end_time.copy(((OhDataPackInt)datapacks[numDatapack-1]).DataTime);

	   if(aT.CompareTo(start_time) <= 0){
	     result = ((OhDataPackInt)datapacks[0]).DataValue;
	   } else if(aT.CompareTo(end_time) >= 0){
	     result = ((OhDataPackInt)datapacks[numDatapack-1]).DataValue;
	   } else {
	     int tmp_start_index = 0;
	     int tmp_end_index = numDatapack-1;

	     OhTimePoint tmp_start_time=new OhTimePoint();
	     tmp_start_time.copy(((OhDataPackInt)datapacks[tmp_start_index]).DataTime);
	     OhTimePoint tmp_end_time=new OhTimePoint();
	     tmp_end_time.copy(((OhDataPackInt)datapacks[tmp_end_index]).DataTime);

	     while(tmp_end_index-tmp_start_index>1){
             index = (tmp_end_index+tmp_start_index)/2;
		   OhTimePoint tmp_t=new OhTimePoint();
		   tmp_t.copy(((OhDataPackInt)datapacks[index]).DataTime);
		   
		   if(tmp_t.CompareTo(aT) < 0){
		     tmp_start_index = index;
		     tmp_start_time.copy(tmp_t);
		   } else if(tmp_t.CompareTo(aT) > 0){
		     tmp_end_index = index;
		     tmp_end_time.copy(tmp_t);
		   } else {
         return ((OhDataPackInt)datapacks[index]).DataValue;
		   }
	     }

	     int s_value = ((OhDataPackInt)datapacks[tmp_start_index]).DataValue;
	     if(tmp_start_index == tmp_end_index) return s_value;
            
	     int e_value = ((OhDataPackInt)datapacks[tmp_end_index]).DataValue;
         
	     OhTimePoint my_t=new OhTimePoint();
	     my_t.copy(aT);
            
	     // This uses the same weighting and truncation as the BROKENLINE branch above.
	     result= (int)((OhTimePoint.sub(my_t,tmp_start_time).toDouble()*e_value+OhTimePoint.sub(tmp_end_time,my_t).toDouble()*s_value)/(OhTimePoint.sub(tmp_end_time,tmp_start_time).toDouble()));
	   }
	   return result;
    }
    
	#endregion abstract

	#region method
    #region value

    /// <summary>
    /// Get received data at <code>aT</code> from the port concerned, and set the result values 
    /// to aDataValue[0] 
    /// </summary>
    /// <param name="aT">Time when to search the value of the port</param>
    /// <param name="aDataValue">1-element array whose content will be rewritten by the searched result</param>
    public void setData(OhTimePoint aT, int[] aDataValue, ArrayList aDctVec)
	 {
	    // If getData throws, aDataValue[0] is not written and keeps its old content.
	    aDataValue[0] = getData(aT,aDctVec);
	 }

    /// <summary>
    /// Get received data at <code>aT</code> from the port concerned, and set the result values 
    /// to aDataValue[0] 
    /// </summary>
    /// <param name="aT">Time when to search the value of the port</param>
    /// <param name="aDataValue">1-element array whose content will be rewritten by the searched result</param>
    public void setData(OhTimePoint aT, int[] aDataValue)
	 {
	    aDataValue[0] = getData(aT);
	 }

    #endregion value

    /// <summary>
    /// This method returns the sum of port's value from <code>aT1</code> to <code>aT2</code>.
    /// </summary>
    /// <param name="aT1">the start time</param>
    /// <param name="aT2">the end time</param>
    public int getDataSum(OhTimePoint aT1, OhTimePoint aT2, ArrayList aDctVec)
	 {
	   int result=0;
      
	   // A zero-length span sums to 0 without reading any packs. Reversed bounds are swapped, so
	   // the integration always runs forward and either argument order gives the same sum.
	   if(aT1.CompareTo(aT2)==0) return result;
      if(aT1.CompareTo(aT2) > 0){
        OhTimePoint tmp_t=aT1;
        aT1=aT2;
        aT2=tmp_t;
      }
	   
	   OhArrayList datapacks = null;
	   int numDatapack=0;

	   // These are out-parameter arrays, as in getData.
	   OhArrayList[] ohdatapacks={datapacks};
	   int[] numDatapacks={numDatapack};
	   int index=0;
      

	   getDataPackArray(ohdatapacks,numDatapacks);
	   
	   datapacks=ohdatapacks[0];
	   numDatapack=numDatapacks[0];

	   // DataPackArray has to be over 1. 
	   // else, OhError is thrown.
	   if(!(numDatapack > 1)) throw new OhError("Error in Get_Data", oPrintString(" >"));
	   
	   // Here the pack times are used by reference through the immutable interface, not copied.
	   IOhTimePointImmutable start_time=((OhDataPackInt)datapacks[0]).DataTime;
	   IOhTimePointImmutable end_time=((OhDataPackInt)datapacks[numDatapack-1]).DataTime;
	   // Requiring both ends inside the packs' time range also keeps the forward walks below
	   // inside the list. They stop at the last pack at the latest, whose time is not before aT2.
	   if((aT1.CompareTo(start_time) < 0) || (aT2.CompareTo(end_time) > 0)) throw new ArgumentException("Illegal aT1 or aT2.");

	   // Integration
	   DataConnectionType dct=(DataConnectionType)aDctVec[0];
      // BROKENLINE integrates the piecewise-linear curve by trapezoids. The value at aT1 is
      // interpolated, and each segment up to the first pack at or after aT2 adds
      // (left+right)/2*width. A final partial trapezoid ends at the interpolated value at aT2.
      // Each trapezoid is truncated to int on its own.
      if(dct==DataConnectionType.BROKENLINE){
    
	     int pre_value=0;
	     int start_value=0;
	     int end_value=0;
                 
	     IOhTimePointImmutable tmp_start_time=start_time;
	     IOhTimePointImmutable tmp_end_time=end_time;

	     int tmp_start_index = 0;
	     int tmp_end_index = numDatapack-1;
        
	     while(tmp_end_index-tmp_start_index>1){
		   index = (tmp_end_index+tmp_start_index)/2;
               IOhTimePointImmutable tmp_t=((OhDataPackInt)datapacks[index]).DataTime;

		   
		   // The search brackets aT1. On an exact hit the bracket becomes (index-1, index), so the
		   // interpolated start value equals the pack value at aT1.
		   if(tmp_t.CompareTo(aT1) < 0){
		     tmp_start_index = index;
		     tmp_start_time=tmp_t;
		   } else if(tmp_t.CompareTo(aT1) > 0){
		     tmp_end_index = index;
		     tmp_end_time=tmp_t;
		   } else {
		     tmp_end_index=index;
		     tmp_start_index=index-1;
		     tmp_end_time=tmp_t;
               tmp_start_time=((OhDataPackInt)datapacks[tmp_start_index]).DataTime;
		     break;
		   }
	     }
	     start_value=((OhDataPackInt)datapacks[tmp_start_index]).DataValue;
	     end_value=((OhDataPackInt)datapacks[tmp_end_index]).DataValue;
	     
	     if(tmp_start_index == tmp_end_index){
		   pre_value = start_value;
	     } else {
		   // pre_value is the curve's value at aT1, using the same weighting as getData.
		   pre_value= (int)((OhTimePoint.sub(aT1,tmp_start_time).toDouble()*end_value+OhTimePoint.sub(tmp_end_time,aT1).toDouble()*start_value)/(OhTimePoint.sub(tmp_end_time,tmp_start_time).toDouble()));
	     }

	     IOhTimePointImmutable tmp_pre_time=aT1;
	     index=tmp_end_index;
	     IOhTimePointImmutable end_time_int=tmp_end_time;
	     int end_value_int=end_value;
            
	     // Walks pack by pack, starting at the first pack after aT1. Each pass adds the trapezoid
	     // from the previous point to the current pack and then moves one pack on.
	     while(end_time_int.CompareTo(aT2) < 0){
		   result+=(int)((pre_value+end_value_int)*OhTimePoint.sub(end_time_int,tmp_pre_time).toDouble()/2.0);
		   tmp_pre_time=end_time_int;
		   pre_value=end_value_int;

		   index++;
               end_time_int=((OhDataPackInt)datapacks[index]).DataTime;
		   end_value_int=((OhDataPackInt)datapacks[index]).DataValue;
	     }
            
	     // This is the value at aT2, interpolated between the previous point and the pack at or
	     // after aT2. Example: packs (0,10),(4,30) with aT1=1 and aT2=3 give a pre_value of 15 and
	     // the loop does not run. This line gives (15*1+30*2)/3 = 25, and the sum is (15+25)*2/2 =
	     // 40.
	     end_value_int=(int)((pre_value*OhTimePoint.sub(end_time_int,aT2).toDouble()+end_value_int*OhTimePoint.sub(aT2,tmp_pre_time).toDouble())/OhTimePoint.sub(end_time_int,tmp_pre_time).toDouble());
	     result+=(int)((pre_value+end_value_int)*OhTimePoint.sub(aT2,tmp_pre_time).toDouble()/2.0);
      
      } else if(dct==DataConnectionType.STEP){
	     // STEP gives each interval (previous pack, pack] the later pack's value, matching
	     // getData. Example: packs (0,5),(10,8),(20,2) with aT1=3 and aT2=15 give 8*(10-3) = 56,
	     // then 2*(15-10) = 10, for a total of 66.
	     IOhTimePointImmutable tmp_start_time=start_time;
	     IOhTimePointImmutable tmp_end_time=end_time;
        
	     int tmp_start_index = 0;
	     int tmp_end_index = numDatapack-1;
        
	     while(tmp_end_index-tmp_start_index>1){
		   index = (tmp_end_index+tmp_start_index)/2;
               IOhTimePointImmutable tmp_t=((OhDataPackInt)datapacks[index]).DataTime;

		   
		   if(tmp_t.CompareTo(aT1) < 0){
		     tmp_start_index = index;
		     tmp_start_time=tmp_t;
		   } else if(tmp_t.CompareTo(aT1) > 0){
		     tmp_end_index = index;
		     tmp_end_time=tmp_t;
		   } else {
		     tmp_end_index=index;
		     tmp_start_index=index-1;
		     tmp_end_time=tmp_t;
		     break;
		   }
	     }

	     // On an exact hit, the walk starts at the pack at aT1. Its first term has zero width and
	     // adds nothing.
	     IOhTimePointImmutable end_time_int=tmp_end_time;
	     index = tmp_end_index;
	     int start_value_int=((OhDataPackInt)datapacks[index]).DataValue;

	     IOhTimePointImmutable tmp_pre_time=aT1;

	     while(end_time_int.CompareTo(aT2) < 0){
		   result+=(int)(start_value_int*OhTimePoint.sub(end_time_int,tmp_pre_time).toDouble());
		   tmp_pre_time=end_time_int;
		   
		   index++;
               end_time_int=((OhDataPackInt)datapacks[index]).DataTime;
		   start_value_int=((OhDataPackInt)datapacks[index]).DataValue;

	     }
	     // This adds the last partial interval, from the previous pack to aT2, at the value of the
	     // pack that closes it.
	     if(aT2.CompareTo(end_time_int) <= 0) result+=(int)(start_value_int*OhTimePoint.sub(aT2,tmp_pre_time).toDouble());
      
      } else if(dct==DataConnectionType.PULSE){
	     
	     IOhTimePointImmutable tmp_start_time=start_time;
	     IOhTimePointImmutable tmp_end_time=end_time;
	     
	     int tmp_start_index = 0;
	     int tmp_end_index = numDatapack-1;
        
	     while(tmp_end_index-tmp_start_index>1){
		   index = (tmp_end_index+tmp_start_index)/2;
               IOhTimePointImmutable tmp_t=((OhDataPackInt)datapacks[index]).DataTime;

		   
		   if(tmp_t.CompareTo(aT1) < 0){
		     tmp_start_index = index;
		     tmp_start_time=tmp_t;
		   } else if(tmp_t.CompareTo(aT1) > 0){
		     tmp_end_index = index;
		     tmp_end_time=tmp_t;
		   } else {
		     // On an exact hit at aT1, the pack at aT1 is skipped: the sum starts after it.
		     tmp_end_index=index+1;
		     break;
		   }
	     }

	     int tmp_value=0;
	     // Adds the values of packs after aT1 up to and including aT2, from tmp_end_index, the
	     // first pack after aT1.
	     for(index=tmp_end_index;index<numDatapack;index++){
             IOhTimePointImmutable my_t=((OhDataPackInt)datapacks[index]).DataTime;
		   tmp_value=((OhDataPackInt)datapacks[index]).DataValue;
		   // The scan stops at the first pack after aT2. Example: packs at 0,10,20 with values
		   // 1,2,3 and the span 0..20 sum to 2+3 = 5.
		   if(my_t.CompareTo(aT2)>0) break;
		   result+=tmp_value;
	     }
	     
      } else {
          // Unknown connection types raise ArgumentException here.
          throw new ArgumentException("Illegal data_connection_type.");
      }

	   return result;
	 }

    /// <summary>
    /// Broken-line integral without a connection-type argument. It follows the same trapezoid steps
    /// as the BROKENLINE branch above, but works on OhTimePoint copies.
    /// </summary>
    public int getDataSum(OhTimePoint aT1, OhTimePoint aT2)
	 {
	   int result=0;
      
	   if(aT1.CompareTo(aT2)==0) return result;
	   if(aT1.CompareTo(aT2) > 0){
	     OhTimePoint tmp_t=aT1;
	     aT1=aT2;
	     aT2=tmp_t;
	   }
	   
	   OhArrayList datapacks = null;
	   int numDatapack=0;

	   OhArrayList[] ohdatapacks={datapacks};
	   int[] numDatapacks={numDatapack};
	   int index=0;
      

	   getDataPackArray(ohdatapacks,numDatapacks);
	   
	   datapacks=ohdatapacks[0];
	   numDatapack=numDatapacks[0];

	   // DataPackArray has to be over 1. 
	   // else, OhError is thrown.
	   if(!(numDatapack > 1)) throw new OhError("Error in Get_Data", oPrintString(" >"));
	   
	   OhTimePoint start_time=new OhTimePoint();
	   start_time.copy(((OhDataPackInt)datapacks[0]).DataTime);
	   OhTimePoint end_time=new OhTimePoint();
	   end_time.copy(((OhDataPackInt)datapacks[numDatapack-1]).DataTime);
	   if((aT1.CompareTo(start_time) < 0) || (aT2.CompareTo(end_time) > 0)) throw new ArgumentException("Illegal aT1 or aT2.");

	   // Integration
	   
	   int pre_value=0;
	   int start_value=0;
	   int end_value=0;
                
	   // tmp_start_time and tmp_end_time are the same objects as start_time and end_time. The
	   // copy() calls below also change those locals, which are not read again.
	   OhTimePoint tmp_start_time=start_time;
	   OhTimePoint tmp_end_time=end_time;

	   int tmp_start_index = 0;
	   int tmp_end_index = numDatapack-1;
        
	   while(tmp_end_index-tmp_start_index>1){
		 index = (tmp_end_index+tmp_start_index)/2;
             OhTimePoint tmp_t=new OhTimePoint();
             tmp_t.copy(((OhDataPackInt)datapacks[index]).DataTime);
		   
		 if(tmp_t.CompareTo(aT1) < 0){
		   tmp_start_index = index;
		   tmp_start_time.copy(tmp_t);
		 } else if(tmp_t.CompareTo(aT1) > 0){
		   tmp_end_index = index;
		   tmp_end_time.copy(tmp_t);
		 } else {
		   tmp_end_index=index;
		   tmp_start_index=index-1;
		   tmp_end_time.copy(tmp_t);
               tmp_start_time.copy(((OhDataPackInt)datapacks[tmp_start_index]).DataTime);
		   break;
		 }
	   }
	   start_value=((OhDataPackInt)datapacks[tmp_start_index]).DataValue;
	   end_value=((OhDataPackInt)datapacks[tmp_end_index]).DataValue;
	     
	   if(tmp_start_index == tmp_end_index){
	     pre_value = start_value;
	   } else {
	     pre_value= (int)((OhTimePoint.sub(aT1,tmp_start_time).toDouble()*end_value+OhTimePoint.sub(tmp_end_time,aT1).toDouble()*start_value)/(OhTimePoint.sub(tmp_end_time,tmp_start_time).toDouble()));
	   }

	   // These are new objects, so the copy() calls in the walk write only into these locals.
	   OhTimePoint tmp_pre_time=new OhTimePoint();
	   tmp_pre_time.copy(aT1);
	   index=tmp_end_index;
	   OhTimePoint end_time_int=new OhTimePoint();
	   end_time_int.copy(tmp_end_time);
	   int end_value_int=end_value;
            
	   while(end_time_int.CompareTo(aT2) < 0){
	     result+=(int)((pre_value+end_value_int)*OhTimePoint.sub(end_time_int,tmp_pre_time).toDouble()/2.0);
		 tmp_pre_time.copy(end_time_int);
		   pre_value=end_value_int;

		   index++;
               end_time_int.copy(((OhDataPackInt)datapacks[index]).DataTime);
		   end_value_int=((OhDataPackInt)datapacks[index]).DataValue;
	   }
            
	   // This is the final partial trapezoid, as in the overload above.
	   end_value_int=(int)((pre_value*OhTimePoint.sub(end_time_int,aT2).toDouble()+end_value_int*OhTimePoint.sub(aT2,tmp_pre_time).toDouble())/OhTimePoint.sub(end_time_int,tmp_pre_time).toDouble());
	   result+=(int)((pre_value+end_value_int)*OhTimePoint.sub(aT2,tmp_pre_time).toDouble()/2.0);
      

	   return result;
	 }

    /// <summary>
    /// This method returns true if the data can be defined and 
    /// store this data into aDataValue[0], else false.
    /// </summary>
    /// <param name="aT">A time when computing the data</param>
    /// <param name="aDataValue">Values of the data</param>
    /// <returns>True if the data can be defined</returns>
	 public bool canYouGetPulseData(OhTimePoint aT, int[] aDataValue)
	 {	   
	   // Unlike getData, an empty pack list gives false instead of an OhError. aDataValue[0] is
	   // written only when true is returned.
	   OhArrayList datapacks = null;
	   int numDatapack=0;
	   
	   OhArrayList[] ohdatapacks={datapacks};
	   int[] numDatapacks={numDatapack};
      

	   getDataPackArray(ohdatapacks,numDatapacks);
	   
	   datapacks=ohdatapacks[0];
	   numDatapack=numDatapacks[0];

        // DataPackArray has to be over 0. 
        // else, false is returned.
        if(!(numDatapack>0)) return false;
	   
	   OhTimePoint start_time=new OhTimePoint();
	   start_time.copy(((OhDataPackInt)datapacks[0]).DataTime);
	   OhTimePoint end_time=new OhTimePoint();
	   end_time.copy(((OhDataPackInt)datapacks[numDatapack-1]).DataTime);

	   // Outside the first-to-last time range no pack can match.
	   if((aT.CompareTo(start_time) < 0)||(aT.CompareTo(end_time) > 0)) return false;
        else {
		   OhTimePoint tmp_t1=new OhTimePoint();
		   OhTimePoint tmp_t2=new OhTimePoint();
		   
		   int tmp_v1=0;
		   int tmp_v2=0;

		   tmp_t1.copy(start_time);

		   tmp_v1=((OhDataPackInt)datapacks[0]).DataValue;
		   
		   if(aT.CompareTo(tmp_t1)==0){
		     aDataValue[0]=tmp_v1;
		     return true;
		   }

		   bool result=false;
		   
		   // Linear scan from the second pack. It ends at the first pack time equal to aT (true)
		   // or past it (false). Because aT is at most the last pack time, one of the two always
		   // ends the loop. Example: packs at 0,10,20 with aT=15 give false at the pack at 20.
		   for(int i=1;i<numDatapack;i++){
		     tmp_t2.copy(tmp_t1);
		     tmp_v2=tmp_v1;

		     tmp_t1.copy(((OhDataPackInt)datapacks[i]).DataTime);
		     tmp_v1=((OhDataPackInt)datapacks[i]).DataValue;

		     if(tmp_t1.CompareTo(aT)>0) { result = false; break; }
		     if(tmp_t1.CompareTo(aT)==0){
		       aDataValue[0]=tmp_v1;
		       result=true; break;
		     }
               
		   }
		   return result;
	   }
	 }

    /// <summary>
    /// This method returns the mean value of the port 
    /// from <code>aT1</code> to <code>aT2</code>.
    /// </summary>
    /// <param name="aT1">the start time</param>
    /// <param name="aT2">the end time</param>
    public int getMeanData(OhTimePoint aT1, OhTimePoint aT2, ArrayList aDctVec)
	 {
	   // Equal bounds would divide by zero, so the point value is returned instead. Math.Abs keeps
	   // the divisor positive for reversed bounds, matching getDataSum's swap. Example: the STEP
	   // sum of 66 over 3..15 gives a mean of 5.
	   if(aT2.CompareTo(aT1)==0) return getData(aT2,aDctVec);
      // Integer mean: the sum over the span's length, truncated toward zero.
      return (int)(getDataSum(aT1,aT2,aDctVec)/Math.Abs(OhTimePoint.sub(aT2,aT1).toDouble()));
	 }

    /// <summary>
    /// Broken-line mean, built on the overloads of getData and getDataSum that take no aDctVec.
    /// </summary>
    public int getMeanData(OhTimePoint aT1, OhTimePoint aT2)
	 {
	   if(aT2.CompareTo(aT1)==0) return getData(aT2);
      return (int)(getDataSum(aT1,aT2)/Math.Abs(OhTimePoint.sub(aT2,aT1).toDouble()));
    }

	#endregion method
  }
}
