/*
 * Routes discharge down a stream reach cut into equal sections, using a kinematic wave whose speed
 * is dQ/dA for the power law Q = a·A^m. init sizes the port and weight arrays, setParameter fills
 * the weights and allocates the node arrays, and setInitialState fills those arrays, so these must
 * be called in that order. Node 0 is the upstream end and takes the weighted sum of the upstream
 * ports. The last node is the outlet, whose discharge goes out through the single send port, and
 * lateral ports add inflow spread evenly along the reach. calculate advances one step at a time,
 * and saveTerminalState writes the every-section form that setInitialState reads back.
 */
using System;
using System.IO;

namespace OhymosNet
{
    public class PowerLawKinematicWave : OhElement
    {
        /// <summary>
        /// Reads two integer counts, upstream inputs and then lateral inputs, and passes them on
        /// with no data string. A read or parse failure becomes an OhError carrying this element's
        /// printed description.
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
            this.init(aObjName, aObjNum, null, numOfUpIn, numOfLateralIn);
        }

        protected internal int _numOfUpIn;
        protected internal int _numOfLateralIn;
        /// <summary>
        /// One receive port per upstream or lateral input, built in init.
        /// </summary>
        protected internal OhReceiveDouble[] _rpUpIn;
        protected internal OhReceiveDouble[] _rpLateralIn;
        protected internal OhSendDouble _sp;
        /// <summary>
        /// _a and _m are the coefficients of Q = a·A^m. calculate uses them for the wave speed
        /// a·m·(Q/a)^((m−1)/m).
        /// </summary>
        protected internal double _a;
        protected internal double _m;
        protected internal double _lengthOfStream;
        /// <summary>
        /// Number of sections. The node arrays hold one more entry than this, with index 0 at the
        /// upstream end and index _numOfSepStream at the outlet.
        /// </summary>
        protected internal int _numOfSepStream;
        protected internal int _dt;
        // タイムステップ
        protected internal double _theta;
        // KinematicPluginの台形計算スキーマのローディングパラメータ(0.5~1.0)
        protected internal double _epsilon;
        // 非線形計算の収束判定条件
        protected internal double _qLevel;
        /// <summary>
        /// Weight applied to each input's value before summing, indexed like the ports.
        /// </summary>
        protected internal double[] _cUpIn;
        protected internal double[] _cLateralIn;
        protected internal double[] _qCrnt;
        /// <summary>
        /// Section length, _lengthOfStream divided by _numOfSepStream; 1000 over 10 sections gives
        /// 100.
        /// </summary>
        protected internal double _dx;
        protected internal double[] _qNext;
        /// <summary>
        /// Chosen in setInitialState from an integer flag. It decides whether initialOutput fills
        /// the inner nodes by interpolation.
        /// </summary>
        protected internal InitialStateDataType _isdt;

        // delT=theta*tb+(1-theta)*ta
        public virtual void init(string aObjName, int aObjNum, string aDataStr, int aNumOfUpIn, int aNumOfLateralIn)
        {
            // Negative counts become zero so the arrays below can be allocated; a zero count means
            // no ports of that kind.
            this._numOfUpIn = aNumOfUpIn;
            this._numOfLateralIn = aNumOfLateralIn;
            if (this._numOfUpIn < 0)
                this._numOfUpIn = 0;
            if (this._numOfLateralIn < 0)
                this._numOfLateralIn = 0;
            this._rpUpIn = new OhReceiveDouble[this._numOfUpIn];
            this._rpLateralIn = new OhReceiveDouble[this._numOfLateralIn];
            this._cUpIn = new double[this._numOfUpIn];
            this._cLateralIn = new double[this._numOfLateralIn];
            for (int i = 0; i < this._numOfUpIn; i++)
            {
                this._rpUpIn[i] = new OhReceiveDouble();
                // Each port is named "rpUpIn" or "rpLateralIn" with its index as number, so port i
                // pairs with weight i.
                this._rpUpIn[i].init("rpUpIn", i);
            }
            for (int i = 0; i < this._numOfLateralIn; i++)
            {
                this._rpLateralIn[i] = new OhReceiveDouble();
                this._rpLateralIn[i].init("rpLateralIn", i);
            }
            this._sp = new OhSendDouble();
            this._sp.init("sp", 0);
            base.init(aObjName, aObjNum, 0, aDataStr);
        }

        /// <summary>
        /// Leaves every array null, so init must run before any other method.
        /// </summary>
        public PowerLawKinematicWave()
        {
            this._cUpIn = null;
            this._cLateralIn = null;
            this._qCrnt = null;
            this._qNext = null;
            this._rpUpIn = null;
            this._rpLateralIn = null;
            this._className = "PowerLawKinematicWave";
        }

        public PowerLawKinematicWave(string aObjName, int aObjNum, string aDataStr, int aNumOfUpIn, int aNumOfLateralIn)
        {
            this._cUpIn = null;
            this._cLateralIn = null;
            this._qCrnt = null;
            this._qNext = null;
            this._rpUpIn = null;
            this._rpLateralIn = null;
            this._className = "PowerLawKinematicWave";
            this.init(aObjName, aObjNum, aDataStr, aNumOfUpIn, aNumOfLateralIn);
        }

        public override void registerReceivePorts()
        {
            // Upstream ports register before lateral ones.
            for (int i = 0; i < this._numOfUpIn; i++)
                this.register(this._rpUpIn[i]);
            for (int i = 0; i < this._numOfLateralIn; i++)
                this.register(this._rpLateralIn[i]);
        }

        public override void registerSendPorts()
        {
            this.register(this._sp);
        }

        /// <summary>
        /// Reads, in order, a, m, stream length, number of sections, time step, theta, qLevel and
        /// epsilon. It then reads one weight per upstream input and one per lateral input; any read
        /// or parse failure is an OhError.
        /// </summary>
        public override void setParameter(OhStreamReader aSr)
        {
            try
            {
                aSr.skipWhites();
                this._a = Double.Parse(aSr.readWord());
                this._m = Double.Parse(aSr.readWord());
                this._lengthOfStream = Double.Parse(aSr.readWord());
                this._numOfSepStream = Int32.Parse(aSr.readWord());
                this._dt = Int32.Parse(aSr.readWord());
                this._theta = Double.Parse(aSr.readWord());
                this._qLevel = Double.Parse(aSr.readWord());
                this._epsilon = Double.Parse(aSr.readWord());
            }
            catch (System.IO.IOException)
            {
                throw new OhError(oPrintString("\t"));
            }
            catch (System.FormatException)
            {
                throw new OhError(oPrintString("\t"));
            }
            // The node arrays are allocated here, which is why setInitialState must come after
            // this method.
            this._qCrnt = new double[this._numOfSepStream + 1];
            this._qNext = new double[this._numOfSepStream + 1];
            try
            {
                if (this._numOfUpIn > 0)
                {
                    for (int j = 0; j < this._numOfUpIn; j++)
                    {
                        aSr.skipWhites();
                        this._cUpIn[j] = Double.Parse(aSr.readWord());
                    }
                }
                if (this._numOfLateralIn > 0)
                {
                    for (int j = 0; j < this._numOfLateralIn; j++)
                    {
                        aSr.skipWhites();
                        this._cLateralIn[j] = Double.Parse(aSr.readWord());
                    }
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
            this._dx = this._lengthOfStream / this._numOfSepStream;
        }

        /// <summary>
        /// Expects year, tsec and frac, then a flag, then discharge values. A year of zero or less
        /// keeps the existing current time. Flag 0 means a single value for the outlet; any other
        /// flag, such as the 1 written by saveTerminalState, means one value for each node from 1
        /// to _numOfSepStream.
        /// </summary>
        public override void setInitialState(OhStreamReader aSr)
        {
            int year = 0;
            long tsec = 0L;
            double frac = 0.0D;
            try
            {
                aSr.skipWhites();
                year = Int32.Parse(aSr.readWord());
                tsec = Int64.Parse(aSr.readWord());
                frac = Double.Parse(aSr.readWord());
            }
            catch (System.IO.IOException)
            {
                throw new OhError("Error in setInitialState().", oPrintString("\t"));
            }
            catch (System.FormatException)
            {
                throw new OhError("Error in setInitialState().", oPrintString("\t"));
            }
            if (year > 0)
            {
                this._currentTime = new OhTimePoint(year, tsec, frac);
            }
            int idt = 0;
            try
            {
                aSr.skipWhites();
                idt = Int32.Parse(aSr.readWord());
            }
            catch (System.IO.IOException)
            {
                throw new OhError("Error in setInitialState().", oPrintString("\t"));
            }
            catch (System.FormatException)
            {
                throw new OhError("Error in setInitialState().", oPrintString("\t"));
            }
            if (idt == 0) this._isdt = InitialStateDataType.ONLY_DOWN_STREAM_END;
            else this._isdt = InitialStateDataType.EVERY_SECTION;
            try
            {
                if (this._isdt == InitialStateDataType.ONLY_DOWN_STREAM_END)
                {
                    aSr.skipWhites();
                    this._qCrnt[this._numOfSepStream] = Double.Parse(aSr.readWord());
                }
                else
                {
                    // Node 0 is not read; initialOutput sets it.
                    for (int i = 1; i <= this._numOfSepStream; i++)
                    {
                        this._qCrnt[i] = Double.Parse(aSr.readWord());
                    }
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

        /// <summary>
        /// Returns false, with no state changed, when any upstream port cannot give data at the
        /// current time, so the call can be repeated later.
        /// </summary>
        public override bool initialOutput()
        {
            int i;
            // With no upstream input, node 0 starts at zero. For outlet-only states the inner
            // nodes then form a straight line from 0 to the outlet value: 4 sections and outlet 8
            // give 0, 2, 4, 6, 8.
            if (this._numOfUpIn == 0)
            {
                this._qCrnt[0] = 0.0D;
                if (this._isdt == InitialStateDataType.ONLY_DOWN_STREAM_END)
                {
                    for (i = 1; i < this._numOfSepStream; i++)
                    {
                        this._qCrnt[i] = this._qCrnt[this._numOfSepStream] * i / this._numOfSepStream;
                    }
                }
            }
            else
            {
                double q = 0.0D;
                for (int j = 0; j < this._numOfUpIn; j++)
                {
                    if (!this._rpUpIn[j].canYouGetData(this._currentTime))
                    {
                        return false;
                    }
                    q += this._cUpIn[j] * this._rpUpIn[j].getData(this._currentTime);
                }
                // Node 0 takes the upstream sum whichever form the initial state has.
                this._qCrnt[0] = q;
                if (this._isdt == InitialStateDataType.ONLY_DOWN_STREAM_END)
                {
                    // Linear blend from the upstream sum at node 0 to the outlet value. With 2
                    // sections, q 4 and outlet 8, node 1 gets (8·1 + 4·1)/2 = 6.
                    for (i = 0; i < this._numOfSepStream; i++)
                    {
                        this._qCrnt[i] = (this._qCrnt[this._numOfSepStream] * i + q * (this._numOfSepStream - i)) / this._numOfSepStream;
                    }
                }
            }
            this._sp.CommentString = "OhTimePoint.Year OhTimePoint.Tsec(sec) discharge(m**3/sec)";
            // The outlet discharge at the starting time is the first value sent.
            this._sp.sendData(this._currentTime, this._qCrnt[this._numOfSepStream]);
            return true;
        }

        /// <summary>
        /// Writes the current time, then flag 1 so the state reads back as EVERY_SECTION, then the
        /// discharge of nodes 1 to n, one per line. Node 0 is left out because initialOutput
        /// recomputes it.
        /// </summary>
        public override void saveTerminalState(StreamWriter aSw)
        {
            aSw.WriteLine(this._currentTime + " # _currentTime");
            aSw.WriteLine("1 # EVERY_SECTION");
            for (int i = 1; i <= this._numOfSepStream; i++)
            {
                aSw.WriteLine(this._qCrnt[i] + " # Section " + i);
            }
        }

        /// <summary>
        /// A new OhTime built from _dt on each call, so the step never varies.
        /// </summary>
        public override OhTime calculateTimeStep()
        {
            return new OhTime(this._dt);
        }

        public override bool canYouCalculate() { return this.canYouCalculate0(); }

        public override bool calculate()
        {
            double deltaT = this._timeStep.toDouble();
            double q2 = 0.0D;
            int i;
            // tNext is the end of the step: the current time plus _timeStep.
            OhTimePoint tNext = new OhTimePoint();
            tNext.copy(this._currentTime);
            tNext.add(this._timeStep);
            for (i = 0; i < this._numOfLateralIn; i++)
            {
                // Lateral inflow per unit length: each lateral port's mean over the step is
                // weighted, summed and divided by the stream length. The result applies equally to
                // every section.
                q2 += this._cLateralIn[i] * this._rpLateralIn[i].getMeanData(this._currentTime, tNext) / this._lengthOfStream;
            }
            // Node 0 at the end of the step is the weighted upstream sum at tNext; with no
            // upstream ports it stays 0.
            this._qNext[0] = 0.0D;
            for (i = 0; i < this._numOfUpIn; i++)
            {
                this._qNext[0] += this._cUpIn[i] * this._rpUpIn[i].getData(tNext);
            }
            double aCapa;
            // Exponent (m−1)/m of the wave-speed formula; m = 2 gives 0.5.
            double mm1dm = (this._m - 1.0D) / this._m;
            // Sections are solved one after another from upstream, each using the new value just
            // found at its upstream node.
            for (i = 1; i <= this._numOfSepStream; i++)
            {
                // Flow scale near this section, used only in the convergence test.
                double qnlevel = (this._qCrnt[i - 1] + this._qCrnt[i] + this._qNext[i - 1]) / 3.0D;
                // First guess: the new upstream node value plus one section's lateral inflow,
                // raised to this node's current value if that is larger.
                double y0 = this._qNext[i - 1] + q2 * this._dx;
                if (this._qCrnt[i] > y0)
                {
                    y0 = this._qCrnt[i];
                }
                double qCrntMean = 0.5D * (this._qCrnt[i - 1] + this._qCrnt[i]);
                // Wave speed at the current time from the section mean, fixed during the
                // iteration. aCapa below is the speed at the new time, recomputed from the latest
                // guess on each pass.
                double kCrnt = this._a * this._m * Math.Pow((qCrntMean / this._a), mm1dm);
                while (true)
                {
                    double qNextMean = 0.5D * (this._qNext[i - 1] + y0);
                    aCapa = this._a * this._m * Math.Pow((qNextMean / this._a), mm1dm);
                    // Theta-weighted implicit step for ∂Q/∂t + c(∂Q/∂x − q) = 0, solved for the
                    // new value at the section's downstream node. Theta 1 is fully implicit, and
                    // theta 0.5 weights both time levels equally.
                    this._qNext[i] = (this._qCrnt[i] + this._theta * aCapa * deltaT * (this._qNext[i - 1] / this._dx + q2) - (1.0D - this._theta) * kCrnt * deltaT * ((this._qCrnt[i] - this._qCrnt[i - 1]) / this._dx - q2)) / (1.0D + this._theta * aCapa * deltaT / this._dx);
                    // Negative results are clamped to 0 so the next pass's section mean does not
                    // go negative through this node. A negative mean would make Math.Pow return
                    // NaN for the fractional exponent.
                    if (this._qNext[i] < 0.0D) this._qNext[i] = 0.0D;
                    // Converged when the change from the guess is below epsilon·(qLevel +
                    // qnlevel). With epsilon 0.001, qLevel 1 and qnlevel 9 the limit is 0.01;
                    // qLevel keeps the limit above zero when all flows are zero.
                    if (Math.Abs(this._qNext[i] - y0) < this._epsilon * (this._qLevel + qnlevel))
                    {
                        break;
                    }
                    y0 = this._qNext[i];
                }
                // The stored value is the last guess, which differs from the newest result by less
                // than the limit.
                this._qNext[i] = y0;
            }
            OhTimePoint tOut = new OhTimePoint();
            tOut.copy(this._currentTime);
            tOut.add(this._timeStep);
            // tOut equals tNext, so the outlet value is sent stamped with the end of the step.
            this._sp.sendData(tOut, this._qNext[this._numOfSepStream]);

            // Every node, including node 0, becomes the current state for the next step.
            for (i = 0; i <= this._numOfSepStream; i++)
            {
                this._qCrnt[i] = this._qNext[i];
            }
            return true;
        }

        public override bool work() { return this.work0(); }
    }
}
