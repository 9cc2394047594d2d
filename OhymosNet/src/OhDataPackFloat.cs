using System;
using System.IO;

namespace OhymosNet
{
    /// <summary>
    /// Class which represents float DataPack.
    /// This class has year, Tsec, frac and one floating value.
    /// @Change@
    ///   030701 for a job of long term
    ///   040202 clone() was made
    /// </summary>
    public class OhDataPackFloat : OhDataPack, ICloneable
    {
        /// <summary>data value of float type.</summary>
        private float _dataValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OhDataPackFloat() : base()
        {
            _dataValue = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="aDataTime">*** Warning : this argument is copied</param>
        /// <param name="aDataValue">data value</param>
        public OhDataPackFloat(IOhTimePointImmutable aDataTime, float aDataValue) : base()
        {
            // The time is copied into the pack's own time point, so later changes to aDataTime do
            // not affect this pack.
            _dataTime.copy(aDataTime);
            _dataValue = aDataValue;
        }

        /// <summary>
        /// Constructor.
        /// @CAUTION@ : separator is ' '.
        /// </summary>
        /// <param name="aDataStr">data</param>
        public OhDataPackFloat(String aDataStr) : base()
        {
            float dataValue = 0;

            // Parse failures are written to the console and thrown on.
            try
            {
                OhStringReader sr = new OhStringReader(aDataStr);
                _dataTime.Year = int.Parse(sr.readWord());
                _dataTime.Tsec = long.Parse(sr.readWord());
                _dataTime.Frac = double.Parse(sr.readWord());
                dataValue = float.Parse(sr.readWord());
            }
            catch (IOException ioe)
            {
                Console.WriteLine(ioe.StackTrace);
            }
            catch (FormatException nfe)
            {
                Console.WriteLine(nfe.StackTrace);
                throw;
            }

            // The value is assigned once, after parsing, so a failure part-way through always
            // leaves it at 0.
            _dataValue = dataValue;
        }

        /// <summary>data value.</summary>
        public float DataValue { get { return _dataValue; } }

        /// <summary>data type of this object.</summary>
        public override String DataType { get { return "float"; } }

        /// <summary>
        /// Writes one line in the same space-separated order that the string constructor reads,
        /// without a trailing newline.
        /// </summary>
        public override void dpack2Ofile(StreamWriter sw)
        {
            sw.Write(_dataTime.Year + " " + _dataTime.Tsec + " " + _dataTime.Frac + " " + DataValue);
        }

        /// <summary>
        /// Each field goes on its own line in parentheses. This is not the format the string
        /// constructor reads.
        /// </summary>
        public override void dpack2File(StreamWriter sw)
        {
            // write in file
            sw.Write("(" + this._dataTime.Year + ")" + OhDataPack.NEWLINE);
            sw.Write("(" + this._dataTime.Tsec + ")" + OhDataPack.NEWLINE);
            sw.Write("(" + this._dataTime.Frac + ")" + OhDataPack.NEWLINE);
            sw.Write("(" + this._dataValue + ")" + OhDataPack.NEWLINE);
        }

        /// <summary>
        /// Clone.
        /// </summary>
        public override object Clone()
        {
            // The copying constructor gives the clone an independent time point.
            OhDataPackFloat dp = new OhDataPackFloat(this._dataTime, this._dataValue);
            return dp;
        }

        /// <summary>
        /// Multiply dataValue by aFactor.
        /// </summary>
        /// <param name="aFactor">factor</param>
        public virtual void multiply(double aFactor)
        {
            // The factor is narrowed to float before multiplying. For example, 1.1 becomes about
            // 1.10000002, so the result can differ slightly from a calculation done in double.
            _dataValue *= (float)aFactor;
        }

        public override String ToString()
        {
            return this._dataTime.ToString() + " " + this._dataValue;
        }
    }
}
