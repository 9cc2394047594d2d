using System;
using System.IO;

namespace OhymosNet
{
	/// <summary>
	/// Simple dam model with regulation ratio.
	/// Regulation ratio = inflow above a certain discharge /  outflow
	/// Recieved data[m^3/s] must be total inflow.
	/// </summary>
	public class SimpleDam : OhElement
	{
		/// <summary> Receiving ports. </summary>
		internal OhReceiveDouble[] _rP;

		/// <summary> Sending port for discharge. </summary>
		internal OhSendDouble _sP0;

		/// <summary> Sending port for storage. </summary>
		internal OhSendDouble _sP1;

		/// <summary> Number of receiving ports. </summary>
		internal int _numberOfRp;

		/// <summary> Guaranteed discharge that dam releases without regulation[m^3/s]. </summary>
		internal double _qPass;

		/// <summary> Regulation ratio. 0 = Duration discharge, 1 = Non regulated. </summary>
		internal double _ratio;

		/// <summary> Calculation time step </summary>
		internal OhTime _dt;

		/// <summary> Coefficient of receiving port. Multiplied to recieved value. </summary>
		internal double[] _cRp;

		/// <summary> Storage at time 0 [m^3] </summary>
		internal double _storageCrnt;

		/// <summary> Discharge at time 0 [m^3/s] </summary>
		internal double _qCrnt;

		/// <summary> Storage at time 1 [m^3] </summary>
		internal double _storageNext;

		/// <summary> Discharge at time 1 [m^3/s] </summary>
		internal double _qNext;

		/// <summary> Inflow at time 0 [m^3/s] </summary>
		internal double _qInCrnt;

		/// <summary> Inflow at time 1 [m^3/s] </summary>
		internal double _qInNext;


		/// <summary>
		///Initialize an object.
		///</summary>
		///<param name="aObjName">object name used as a prefix to.</param>
		///<param name="aObjNum">object number.</param>
		///<param name="aNrp">number of receiving port.</param>
		///<param name="aDataStr">input files directory.</param>
		///<exception cref="OhError">Throws OhError if an initialize error occurs.</exception>
		public virtual void init(String aObjName, 
			int aObjNum, 
			String aDataStr, 
			int aNrp)
		{
			// Values below 1 are raised to 1, so there is always at least one receiving port and
			// _rP and _cRp are never empty.
			_numberOfRp = aNrp;
			if (_numberOfRp < 1) _numberOfRp = 1;

			_rP = new OhReceiveDouble[_numberOfRp];
			_cRp = new double[_numberOfRp];
			for (int i = 0; i<_numberOfRp; i++) 
			{
				_rP[i] = new OhReceiveDouble();
				_rP[i].init("rp", i);
			}

			// initialize parameters
			base.init(aObjName, aObjNum, 0, aDataStr);
		}

		/// <summary>
		/// Init reading the number of receiving ports from a stream.
		/// </summary>
		/// <param name="aObjName">Name of the object.</param>
		/// <param name="aObjNum">The object number.</param>
		/// <param name="aSr">The stream reader.</param>
		public override void init(string aObjName, int aObjNum, OhStreamReader aSr)
		{
			int aNrp;

			try {
				aNrp = Int32.Parse(aSr.readWord());
			} 

				catch (IOException) {
					throw new OhError(oPrintString("\t"));
				}

				catch (FormatException) {
					throw new OhError(oPrintString("\t"));
				}

			// A null data directory is passed, so parameters come from the stream rather than from
			// files.
			init(aObjName, aObjNum, null, aNrp);
		} // end of init

		/// <summary>
		/// Constructs this instance.
		/// </summary>
		public SimpleDam()
		{
			_rP = null;
			_sP0 = new OhSendDouble("sp", 0);
			_sP1 = new OhSendDouble("sp", 1);
			_numberOfRp = 0;
			_cRp = null;
			// Set in both constructors, and it must be the real class name.
			_className="SimpleDam";		// must be an actual class name
		}
				
		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleDam"/> class.
		/// </summary>
		/// <param name="aObjName">Name of the object.</param>
		/// <param name="aObjNum">The object number.</param>
		/// <param name="aDataStr">The data string.</param>
		/// <param name="aNrp">The number of receive ports.</param>
		public SimpleDam(String aObjName, 
			int aObjNum, 
			String aDataStr, 
			int aNrp)
		{
			_rP = null;
			_sP0 = new OhSendDouble("sp", 0);
			_sP1 = new OhSendDouble("sp", 1);
			_cRp = null;
			_className="SimpleDam";		// must be an actual class name

			// Runs after the send ports exist so that init can build the receiving ports.
			init(aObjName, aObjNum, aDataStr, aNrp);
		}

		/// <summary>
		/// Registers this instance receive ports.
		/// </summary>
		public override void registerReceivePorts() 
		{
			for (int i=0; i<_numberOfRp; i++) 
			{
				register(_rP[i]);
			}
		}

		/// <summary>
		/// Registers this instance send ports.
		/// </summary>
		public override void registerSendPorts() 
		{
			register(_sP0);
			register(_sP1);
		}				

		/// <summary>
		/// Sets the parameter.
		/// </summary>
		/// <param name="aSr">The file stream reader.</param>
		public override void setParameter(OhStreamReader aSr)
		{
			double dtSec = 0;

			try {
				_qPass = Double.Parse(aSr.readWord());
				_ratio = Double.Parse(aSr.readWord());
				dtSec = Double.Parse(aSr.readWord());

				_dt= new OhTime( dtSec );

			} catch (IOException e) {
				throw new OhError(oPrintString("\t"));
			} catch (FormatException) {
				throw new OhError(oPrintString("\t"));
			}

			if (_qPass < 0) {
				throw new OhError("_qPass should be non-negative but is "+_qPass);
			}

			// 0 releases only _qPass, and 1 passes all inflow straight through.
			if (_ratio < 0 || _ratio > 1) {
				throw new OhError("_ratio should be in [0.0, 1.0] but it is "+_ratio);
			}

			// A time step below NEGLIGIBLY_SMALL_TIME is rejected, which also excludes zero and
			// negative steps.
			if (_dt.toDouble() < OhTime.NEGLIGIBLY_SMALL_TIME) {
				throw new OhError("_dt should be greater than or equal to "+OhTime.NEGLIGIBLY_SMALL_TIME+" but it is "+_dt);
			}

			// Coefficients are read after the three scalar parameters, one per receiving port and
			// in port order. The order must match saveParameter.
			if (_numberOfRp > 0) {
				for (int i=0; i<_numberOfRp; ++i) {
					try {
						_cRp[i] = Double.Parse(aSr.readWord());
					} catch(IOException e) {
						throw new OhError(oPrintString("\t"));
					} catch(FormatException) {
						throw new OhError(oPrintString("\t"));
					}
				}
			}				
		}

		/// <summary>
		/// Saves the parameter.
		/// </summary>
		/// <param name="aSw">The file stream writer.</param>
		public virtual void saveParameter(StreamWriter aSw)
		{
			// Writes the scalar parameters and then the coefficients on a second line, the layout
			// setParameter reads.
			aSw.Write(_qPass+" "+_ratio+" "+_dt+NEWLINE);
			for (int i=0; i<_numberOfRp; i++) {
				aSw.Write(_cRp[i]+" ");
			}
			aSw.Write(NEWLINE);
		}
		
		/// <summary>
		/// Sets current status according to an initial state data file.
		/// </summary>
		/// <param name="aSr">File stream reader.</param>
		public override void setInitialState(OhStreamReader aSr)
		{
			int year = 0;
			long sec = 0;
			double frac = 0.0;

			try 
			{
				year = Int32.Parse(aSr.readWord());
				sec = long.Parse(aSr.readWord());
				frac = System.Double.Parse(aSr.readWord());

			} 
			catch (IOException) 
			{
				throw new OhError("Error in setInitialState()." + oPrintString("\t"));
			}
			catch (FormatException)
			{
				throw new OhError("Error in setInitialState().", oPrintString("\t"));
			}

			// A year of 0 or less keeps the existing _currentTime, but the time words are still
			// consumed.
			if (year > 0) {
				_currentTime = new OhTimePoint(year, sec, frac);
			}

			try 
			{
				// Only storage is restored. Discharge and inflow are rebuilt from port data in
				// initialOutput.
				_storageCrnt = Double.Parse(aSr.readWord());
			}
			catch (IOException) 
			{
				throw new OhError(oPrintString("\t"));
			}
			catch (FormatException)
			{
				throw new OhError(oPrintString("\t"));
			}
		}

		/// <summary>
		/// Saves the terminal state for restart.
		/// </summary>
		/// <param name="aSw">File stream writer.</param>
		public override void saveTerminalState(StreamWriter aSw)
		{
			// Writes the time and then the storage, the same order that setInitialState reads them
			// back.
			aSw.Write(_currentTime+" # _currentTime");
			aSw.Write(NEWLINE);		
			aSw.Write(_storageCrnt+" # _storageCrnt (m^3)");
			aSw.Write(NEWLINE);		
		}

		/// <summary>
		/// Initial output.
		/// </summary>
		/// <returns>True if succeeded, false if not.</returns>
		public override bool initialOutput()
		{
			_qInCrnt = 0.0;
			if (_numberOfRp > 0)
			{
				for (int i=0; i<_numberOfRp; i++)
				{
					// Returns false when an upstream value for the current time is missing, and no
					// initial data are sent in that case.
					if (!_rP[i].canYouGetData(_currentTime))
					{
						return false;
					}
					// Each port coefficient scales its received value, so several inflows can be
					// weighted into one total inflow.
					_qInCrnt += _cRp[i]*_rP[i].getData(_currentTime);
				}
			}

			// This uses the same release rule as calculate(). _qCrnt and _qInCrnt seed the first
			// trapezoid, so this must run before calculate().
			if (_qInCrnt <= _qPass) _qCrnt = _qInCrnt;
			else _qCrnt = _qPass + _ratio*(_qInCrnt - _qPass);

			_sP0.CommentString = ("OhTimePoint.Year OhTimePoint.Tsec(sec) OhTimePoint.Frac(sec) discharge(m**3/sec)");
			_sP0.sendData(_currentTime, _qCrnt);
			_sP1.CommentString = ("OhTimePoint.Year OhTimePoint.Tsec(sec) OhTimePoint.Frac(sec) storage(m**3)");
			_sP1.sendData(_currentTime, _storageCrnt);
	
			return true;
		}

		/// <summary>
		/// Inherited abstract method override. 
		/// </summary>
		/// <returns>time step.</returns>
		public override OhTime calculateTimeStep()
		{
			return _dt;
		}

		/// <summary>
		/// Inherited abstract method override. 
		/// </summary>
		/// <returns>whether calculation should be made for next time point..</returns>
		public override bool canYouCalculate()
		{
			return canYouCalculate0();
		}

		/// <summary>
		/// Inherited abstract method override. 
		/// </summary>
		/// <returns>whether all necessary data are available.</returns>
		public override bool work()
		{
			return work0();
		}

		/// <summary>
		/// Inherited abstract method override. 
		/// </summary>
		/// <returns>success or not.</returns>
		public override bool calculate()
		{
			double dT = _timeStep.toDouble();
			_qInNext = 0.0;
			// Inflow is read at the end of the step, so both upstream ports must already have sent
			// data for nextTime.
			OhTimePoint nextTime = OhTimePoint.add(_currentTime, _timeStep);
			if (_numberOfRp > 0)
			{
				for (int i=0; i<_numberOfRp; i++)
				{
					// Returns false before any state changes if an upstream value for the next
					// time point is not available yet.
					if (!_rP[i].canYouGetData(nextTime))
					{
						return false;
					}
					_qInNext += _cRp[i]*_rP[i].getData(nextTime);
				}
			}

			// Inflow up to _qPass passes through unchanged. Above it, only _ratio of the excess is
			// released. Example: _qPass=5, _ratio=0.4, inflow 15 gives 5 + 0.4*10 = 9.
			if (_qInNext <= _qPass) _qNext = _qInNext;
			else _qNext = _qPass + _ratio*(_qInNext - _qPass);

			// Trapezoidal mass balance over one step. Example: dT=3600, inflow 10 then 12, outflow
			// 8 then 9 gives a storage change of 3600*11 - 3600*8.5 = 9000 m^3.
			_storageNext = _storageCrnt + dT*(_qInCrnt + _qInNext)*0.5 - dT*(_qCrnt + _qNext)*0.5;
			_sP0.sendData(nextTime, _qNext);
			_sP1.sendData(nextTime, _storageNext);

			// The next-step values become the current ones only after both sends, so a false
			// return earlier leaves the state unchanged and the step can be retried.
			_storageCrnt = _storageNext;
			_qCrnt = _qNext;
			_qInCrnt = _qInNext;
	
			return true;
		}

		/// <summary>
		/// Inherited abstract method override. 
		/// </summary>
		/// <returns>class information for debugging.</returns>
		public override String basicInfo()
		{
			return "Simple dam model";
		}
	}
}
