/*
 * A time-stamped integer data pack. It holds one int value plus the time kept by OhDataPack, can
 * be built from a time point and value or parsed from a text line, and writes itself in two text
 * layouts. The single-line layout of dpack2Ofile uses the same "year tsec frac value" order that
 * the string constructor parses, so a written line can be read back by it.
 */
using System;
using System.IO;

namespace OhymosNet
{

    public class OhDataPackInt : OhDataPack, System.ICloneable
    {
        public override string DataType
        {
            get
            {
                return "int";
            }

        }
        /// <summary>
        /// Set only by the constructors and multiply; DataValue exposes it read-only.
        /// </summary>
        private int _dataValue;
        public int DataValue
        {
            get
            {
                return this._dataValue;
            }

        }

        public OhDataPackInt()
        {
            this._dataValue = 0;
        }


        public OhDataPackInt(IOhTimePointImmutable aDataTime, int aDataValue)
            : base()
        {
            this._dataTime.copy(aDataTime);
            this._dataValue = aDataValue;
        }

        /// <summary>
        /// Expects "year tsec frac value" separated by whitespace. On an IOException the stack trace
        /// is printed and construction still completes, with the value 0 and only the time fields
        /// parsed before the failure set. A FormatException is printed and thrown on.
        /// </summary>
        public OhDataPackInt(string aDataStr)
            : base()
        {
            OhStringReader sr;
            int dataValue = 0;
            try
            {
                sr = new OhStringReader(aDataStr);
                this._dataTime.Year = Int32.Parse(sr.readWord());
                this._dataTime.Tsec = Int64.Parse(sr.readWord());
                this._dataTime.Frac = Double.Parse(sr.readWord());
                dataValue = Int32.Parse(sr.readWord());
            }
            catch (System.IO.IOException ioe)
            {
                System.Console.WriteLine(ioe.StackTrace);
            }
            catch (System.FormatException fe)
            {
                System.Console.WriteLine(fe.StackTrace);
                throw;
            }
            this._dataValue = dataValue;
        }

        public override void dpack2Ofile(StreamWriter sw)
        {

            {
                // No newline is written, so the caller separates packs. With tsec 3600, frac 0.5
                // and value 7, the text ends in "3600 0.5 7".
                sw.Write(this._dataTime.Year + " " + this._dataTime.Tsec + " " + this._dataTime.Frac + " " + this.DataValue);
            }

        }

        public override void dpack2File(StreamWriter sw)
        {

            {
                // Each field goes on its own line in parentheses, year first and value last, so
                // value 7 becomes the line "(7)".
                sw.Write("(" + this._dataTime.Year + ")" + OhDataPack.NEWLINE);
                sw.Write("(" + this._dataTime.Tsec + ")" + OhDataPack.NEWLINE);
                sw.Write("(" + this._dataTime.Frac + ")" + OhDataPack.NEWLINE);
                sw.Write("(" + this._dataValue + ")" + OhDataPack.NEWLINE);
            }

        }

        public override object Clone()
        {
            // The copy is built through the time-and-value constructor, so it has the same time
            // and value but is a separate object.
            OhDataPackInt dp = new OhDataPackInt(this._dataTime, this._dataValue);
            return dp;
        }


        public virtual void multiply(double aFactor)
        {
            // The product is computed in double and the cast truncates toward zero: 7 × 0.5 gives
            // 3 and −7 × 0.5 gives −3.
            this._dataValue = (int)(this._dataValue * aFactor);
        }

        public override string ToString()
        {
            return this._dataTime.ToString() + " " + this._dataValue;
        }

    }
}
