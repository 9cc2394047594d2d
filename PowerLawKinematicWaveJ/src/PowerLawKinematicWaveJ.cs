/*
 * Routes discharge down a stream reach with a kinematic-wave scheme whose wave term grows as a
 * power of flow. The reach is cut into N equal sections, and the discharge at each node is held in
 * _qCrnt[0..N]. init sets the number of upstream and lateral inputs and builds their receive ports
 * and weight arrays. setParameter must run before setInitialState, because it allocates the node
 * arrays that the initial state fills. initialOutput fills node 0 from the weighted upstream
 * inputs and sends the outlet value, and each calculate then advances every node from upstream to
 * downstream by one _dt and sends node N.
 */
using System;
using System.IO;

namespace OhymosNet
{
	public class PowerLawKinematicWaveJ : OhElement
	{
		/// <summary>upstreamからの流入数</summary>
		public int _numOfUpIn;
		/// <summary>ローカルインフローの流入数</summary>
		public int _numOfLateralIn;
		/// <summary>_numOfUpInからの入力が格納される配列</summary>
		public OhReceiveDouble[] _rpUpIn;
		/// <summary>Local Inputからの入力が格納される配列</summary>
		public OhReceiveDouble[] _rpLateralIn;
		/// <summary>流出が格納されるポンインタ</summary>
		public OhSendDouble _sp;
		/// <summary>
		/// _a and _m are the power-law coefficients; calculate derives the wave term
		/// a*m*(q/a)^((m-1)/m) from them.
		/// </summary>
		public double _a;
		public double _m;
		public double _lengthOfStream;
		/// <summary>セクション数</summary>
		public int _numOfSepStream;
		public OhTime _dt;
		/// <summary>
		/// _theta weights next-step terms against current-step terms in calculate; at 1 the
		/// current-step term drops out entirely.
		/// </summary>
		public double _theta;
		/// <summary>
		/// _epsilon and _qLevel form the convergence tolerance epsilon*(qLevel+qApprox), and
		/// _qLevel keeps that tolerance from shrinking to zero when flows are near zero.
		/// </summary>
		public double _epsilon;
		public double _qLevel;
		/// <summary>各upstreamからの流入点に対する重み係数</summary>
		public double[] _cUpIn;
		/// <summary>各local inputに対する重み係数</summary>
		public double[] _cLateralIn;
		/// <summary>各セクションの計算途中でのqの値</summary>
		public double[] _qCrnt; // nos
		/// <summary>
		/// Section length, set in setParameter as stream length divided by section count.
		/// </summary>
		public double _dx;
		/// <summary>next stepのqの値</summary>
		public double[] _qNext; // nos
		/// <summary>
		/// Set by setInitialState and read by initialOutput to decide whether the interior nodes
		/// must be interpolated.
		/// </summary>
		public InitialStateDataType _isdt;
		/// <summary>
		/// Reads the upstream input count and then the lateral input count.
		/// </summary>
		public override void init(string aObjName, int aObjNum, OhStreamReader aSr)
		{
			int numOfUpIn;
			int numOfLateralIn;
			try
			{
				aSr.skipWhites();
				numOfUpIn = Int32.Parse(aSr.readWord());
				aSr.skipWhites();
				numOfLateralIn = Int32.Parse(aSr.readWord());
			}
			catch (System.IO.IOException)
			{
				throw new OhError(oPrintString("\t"));
			}
			catch (System.FormatException)
			{
				throw new OhError(oPrintString("\t"));
			}
			init(aObjName, aObjNum, null, numOfUpIn, numOfLateralIn);
		}
		public virtual void init(string aObjName, int aObjNum, string aDataStr, int aNumOfUpIn, int aNumOfLateralIn)
		{
			_numOfUpIn = aNumOfUpIn;
			_numOfLateralIn = aNumOfLateralIn;
			// Negative counts are clamped to zero so the arrays below can still be allocated.
			if (_numOfUpIn < 0)
				_numOfUpIn = 0;
			if (_numOfLateralIn < 0)
				_numOfLateralIn = 0;
			_rpUpIn = new OhReceiveDouble[_numOfUpIn];
			_rpLateralIn = new OhReceiveDouble[_numOfLateralIn];
			_cUpIn = new double[_numOfUpIn];
			_cLateralIn = new double[_numOfLateralIn];
			if (_numOfUpIn > 0)
			{
				for (int i = 0; i < _numOfUpIn; i++)
				{
					_rpUpIn[i] = new OhReceiveDouble();
					_rpUpIn[i].init("rpUpIn", i);
				}
			}
			if (_numOfLateralIn > 0)
			{
				for (int i = 0; i < _numOfLateralIn; i++)
				{
					_rpLateralIn[i] = new OhReceiveDouble();
					_rpLateralIn[i].init("rpLateralIn", i);
				}
			}
			_sp = new OhSendDouble();
			_sp.init("sp", 0);
			base.init(aObjName, aObjNum, 0, aDataStr);
		}
		public PowerLawKinematicWaveJ()
		{
			_cUpIn = null;
			_cLateralIn = null;
			_qCrnt = null;
			_qNext = null;
			_rpUpIn = null;
			_rpLateralIn = null;
			_className = "PowerLawKinematicWaveJ";
		} // PowerLawKinematicWaveJ
		public PowerLawKinematicWaveJ(string aObjName, int aObjNum, string aDataStr, int aNumOfUpIn, int aNumOfLateralIn
		)
		{
			_cUpIn = null;
			_cLateralIn = null;
			_qCrnt = null;
			_qNext = null;
			_rpUpIn = null;
			_rpLateralIn = null;
			_className = "PowerLawKinematicWaveJ";
			init(aObjName, aObjNum, aDataStr, aNumOfUpIn, aNumOfLateralIn);
		} // PowerLawKinematicWaveJ
		public override void registerReceivePorts()
		{
			// Receive ports are registered upstream first, then lateral, each in index order.
			for (int i = 0; i < _numOfUpIn; i++)
				register(_rpUpIn[i]);
			for (int i = 0; i < _numOfLateralIn; i++)
				register(_rpLateralIn[i]);
		}
		public override void registerSendPorts()
		{
			register(_sp);
		}
		/// <summary>
		/// Reads a, m, stream length, section count, dt, theta, qLevel, epsilon, then one
		/// coefficient per upstream input and one per lateral input.
		/// </summary>
		public override void setParameter(OhStreamReader aSr)
		{
			try
			{
				aSr.skipWhites();
				_a = Double.Parse(aSr.readWord());
				_m = Double.Parse(aSr.readWord());
				_lengthOfStream = Double.Parse(aSr.readWord());
				_numOfSepStream = Int32.Parse(aSr.readWord());
				_dt = new OhTime(Double.Parse(aSr.readWord()));
				_theta = Double.Parse(aSr.readWord());
				_qLevel = Double.Parse(aSr.readWord());
				_epsilon = Double.Parse(aSr.readWord());
				// Both arrays hold N+1 nodes: index 0 is the upstream end and index N is the
				// outlet.
				_qCrnt = new double[_numOfSepStream + 1];
				_qNext = new double[_numOfSepStream + 1];
				for (int j = 0; j < _numOfUpIn; j++)
				{
					aSr.skipWhites();
					_cUpIn[j] = Double.Parse(aSr.readWord());
				}
				for (int j = 0; j < _numOfLateralIn; j++)
				{
					aSr.skipWhites();
					_cLateralIn[j] = Double.Parse(aSr.readWord());
				}
			}
			catch (System.IO.IOException)
			{
				throw new OhError(oPrintString("\t"));
			}
			catch (System.FormatException)
			{
				throw new OhError(oPrintString("\t"));
			}
			// With a length of 1000 and 4 sections, _dx is 250; the section count must be at least
			// 1 for this division and for the node loops.
			_dx = _lengthOfStream / _numOfSepStream;
		}
		/// <summary>
		/// Reads "year tsec frac" (a year above 0 sets the current time), then a flag: 0 with the
		/// downstream end value only, else one value for each section 1 to N.
		/// </summary>
		public override void setInitialState(OhStreamReader aSr)
		{
			try
			{
				aSr.skipWhites();
				int year = Int32.Parse(aSr.readWord());
				long tsec = Int64.Parse(aSr.readWord());
				double frac = Double.Parse(aSr.readWord());
				if (year > 0)
					_currentTime = new OhTimePoint(year, tsec, frac);
				aSr.skipWhites();
				// Node 0 is not read here; initialOutput sets it from the upstream inputs.
				if (Int32.Parse(aSr.readWord()) == 0)
				{
					_isdt = InitialStateDataType.ONLY_DOWN_STREAM_END;
					aSr.skipWhites();
					_qCrnt[_numOfSepStream] = Double.Parse(aSr.readWord());
				}
				else
				{
					_isdt = InitialStateDataType.EVERY_SECTION;
					for (int i = 1; i <= _numOfSepStream; i++)
						_qCrnt[i] = Double.Parse(aSr.readWord());
				}
			}
			catch (System.IO.IOException)
			{
				throw new OhError("Error in setInitialState().", oPrintString("\t"));
			}
			catch (System.FormatException)
			{
				throw new OhError("Error in setInitialState().", oPrintString("\t"));
			}
		}
		public override bool initialOutput()
		{
			// With no upstream input node 0 is zero, so interpolation runs from 0 to the outlet
			// value: N=4 with outlet 8 gives 2, 4, 6 at nodes 1 to 3.
			if (_numOfUpIn == 0)
			{
				_qCrnt[0] = 0.0;
				if (_isdt == InitialStateDataType.ONLY_DOWN_STREAM_END)
				{
					for (int i = 1; i < _numOfSepStream; ++i)
						_qCrnt[i] = (_qCrnt[_numOfSepStream] * i) / _numOfSepStream;
				}
			}    // if(_numOfUpIn == 0)
			else
			{
				double q1new = 0.0;
				for (int i = 0; i < _numOfUpIn; ++i)
				{
					// Returns false without sending anything while an upstream value is not yet
					// available.
					if (!_rpUpIn[i].canYouGetData(_currentTime))
						return false;
					q1new += _cUpIn[i] * _rpUpIn[i].getData(_currentTime);
				}
				_qCrnt[0] = q1new;
				if (_isdt == InitialStateDataType.ONLY_DOWN_STREAM_END)
				{
					// Linear interpolation between q0 and the outlet: N=4, q0=4 and outlet 8 give
					// 5, 6, 7 at nodes 1 to 3, and i=0 reproduces q0.
					for (int i = 0; i < _numOfSepStream; ++i)
						_qCrnt[i] = (_qCrnt[_numOfSepStream] * i + q1new * (_numOfSepStream - i)) / _numOfSepStream;
				}
			}
			_sp.CommentString = "(Year Tsec(sec) Frac(sec)) discharge(m**3/sec)";
			_sp.sendData(_currentTime, _qCrnt[_numOfSepStream]);
			return true;
		}
		public override void saveTerminalState(StreamWriter aSw)
		{
			// Written in the layout setInitialState reads back; node 0 is omitted because
			// initialOutput recomputes it.
			aSw.WriteLine(_currentTime + " # _currentTime");
			aSw.WriteLine("1 # EVERY_SECTION");    // 以前、指示がない場合、(_qCrnt[i], i=1..sep)が指示されていた。ので、ここでもその方式を踏襲。
			for (int i = 1; i <= _numOfSepStream; ++i)
				aSw.WriteLine(_qCrnt[i] + " # Section " + i);
		}
		public override OhTime calculateTimeStep()
		{
			// The step is fixed at the value read in setParameter.
			return _dt;
		}
		public override bool canYouCalculate()
		{
			return canYouCalculate0();
		}
		public override bool calculate()
		{
			// Lateral inflow is averaged over the interval from the current time to nst and
			// divided by the stream length, giving inflow per unit length; each section then adds
			// qLatInput*_dx.
			double dtic = _timeStep.toDouble();
			OhTimePoint nst = OhTimePoint.add(_currentTime, _timeStep);
			double qLatInput = 0.0;
			for (int i = 0; i < _numOfLateralIn; ++i)
				qLatInput = qLatInput + _cLateralIn[i] * _rpLateralIn[i].getMeanData(_currentTime, nst) / _lengthOfStream;
					/*	=============================================================================================================
			  *  Solve from upstream to downstream on assumption that Q_next(I) = Q_next(I-1) + Qlatin*DX.
			  *	The values obtained in the calculation process are used as initial estimates for solution by Newton's
			  *	method which follows.
			  *	==============================================================================================================
			  */
			_qNext[0] = 0.0;
			// Node 0 at the next time is the weighted sum of upstream values at nst; with no
			// upstream input it stays 0.
			for (int i = 0; i < _numOfUpIn; ++i)
				_qNext[0] = _qNext[0] + _cUpIn[i] * _rpUpIn[i].getData(nst);
			double h = (_m - 1.0) / _m;
			double q1old, q2old;
			for (int ns = 1; ns <= _numOfSepStream; ++ns)
			{
				// qApprox only scales the convergence tolerance.
				double qApprox = (_qCrnt[ns - 1] + _qCrnt[ns] + _qNext[ns - 1]) / 3.0;
				// Starting guess: the upstream node's next value plus this section's lateral
				// inflow, but no lower than the current value at this node.
				double q1new = _qNext[ns - 1] + qLatInput * _dx;
				if (_qCrnt[ns] > q1new)
					q1new = _qCrnt[ns];

				double p1 = 0.5 * (_qCrnt[ns - 1] + _qCrnt[ns]);
				// q1old is the wave term from the current step's section mean, and it stays fixed
				// during the iteration.
				q1old = _a * _m * Math.Pow(p1 / _a, h);

				double p2;
	// Newton's Method.
				while (true)
				{
					p2 = 0.5 * (_qNext[ns - 1] + q1new);
					q2old = _a * _m * Math.Pow(p2 / _a, h);
					// Each pass solves the theta-weighted balance for the downstream node with
					// q2old held fixed, and the result becomes the next guess. For example,
					// epsilon 0.001, qLevel 1 and qApprox 9 give a stopping tolerance of 0.01.
					_qNext[ns] = (_qCrnt[ns] + _theta * q2old * dtic *
						(_qNext[ns - 1] / _dx + qLatInput) - (1.0 - _theta) * q1old * dtic * ((_qCrnt[ns] - _qCrnt[ns - 1]) /
						_dx - qLatInput)) / (1.0 + _theta * q2old * dtic / _dx);
					// Negative results are clamped to zero before the convergence test.
					if (_qNext[ns] < 0.0)
						_qNext[ns] = 0.0;
					if (Math.Abs(_qNext[ns] - q1new) < _epsilon * (_qLevel + qApprox))
						break;
					q1new = _qNext[ns];
				}
				_qNext[ns] = q1new;
			} // for (ns)
			_sp.sendData(nst, _qNext[_numOfSepStream]);
			// Copying next into current after sending makes the new state the starting point of
			// the next step.
			for (int ns = 0; ns <= _numOfSepStream; ++ns)
				_qCrnt[ns] = _qNext[ns];
			return true;
		}
		public override bool work()
		{
			return work0();
		}
		public override string basicInfo()
		{
			return "Powerlaw kinematic wave model";
		}
		/// <summary>
		/// Exposes a public shallow copy, so arrays and ports are shared between the clone and the
		/// original.
		/// </summary>
		public new System.Object MemberwiseClone()
		{
			return base.MemberwiseClone();
		}
	} // PowerLawKinematicWaveJ
} // end of namespace
