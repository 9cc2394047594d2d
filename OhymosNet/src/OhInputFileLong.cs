/*
 * File input port whose data lines become long data packs, each passed through multiply with a
 * factor kept in the port. The factor starts at 1.0, and each "#& multiply v" option line met
 * while reading replaces it. It therefore applies to the data lines after that option line and is
 * kept across rereads and for sendByString.
 */
using System;
using System.IO;

namespace OhymosNet
{

    public class OhInputFileLong : OhInputFile
    {
        public override string DataType
        {
            get
            {
                return "long";
            }

        }
        public override void init(string aFileName)
        {
            base.init(aFileName);

        }

        /// <summary>
        /// A double, so fractional factors such as 0.5 are accepted for long values.
        /// </summary>
        protected internal double _mulfactor = 1.0;

        public OhInputFileLong()
            : base()
        {
            this._className = "OhInputFileLong";
        }

        public OhInputFileLong(string aFileName)
            : base(aFileName)
        {
            this._className = "OhInputFileLong";
        }


        public override OhDataPack makeDataPack(string aDataStr)
        {
            OhDataPackLong dp = new OhDataPackLong(aDataStr);
            dp.multiply(this._mulfactor);
            return dp;
        }

        /// <summary>
        /// Repeats the base parser and adds the multiply option. An unparsable multiply value
        /// throws FormatException, not OhError.
        /// </summary>
        public override void parseSpecLine(string aSpecLine)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("(\\w+) ");
            System.Text.RegularExpressions.Match ma = re.Match(aSpecLine.Substring(3, aSpecLine.Length - 3));
            if (ma.Success)
            {
                string optStr = ma.Groups[1].ToString();
                string valueStr = aSpecLine.Substring(3 + optStr.Length);
                if (optStr.ToLower().Equals("dctvec"))
                {
                    this.DctVec = DataConnectionTypeOption.parseDctVec(valueStr);
                }
                else if (optStr.ToLower().Equals("multiply"))
                {
                    this._mulfactor = Double.Parse(valueStr);
                }
                else
                {
                    throw new OhError("OhError wad detected." + OhObject.NEWLINE + " File: " + this._objectName + "." + OhObject.NEWLINE + " in:   " + aSpecLine + OhObject.NEWLINE + " Unrecognized option: " + optStr + OhObject.NEWLINE);
                }
            }
            else
            {
                throw new OhError("OhError wad detected." + OhObject.NEWLINE + " File: " + this._objectName + "." + OhObject.NEWLINE + " Illegal option line: " + aSpecLine + OhObject.NEWLINE);
            }
        }


        /// <summary>
        /// Handled like a data line from the file: parsed, scaled by the current factor, then
        /// stocked.
        /// </summary>
        public override void sendByString(string aDataStr)
        {
            OhDataPackLong dp = new OhDataPackLong(aDataStr);
            dp.multiply(this._mulfactor);
            this.dataPackStock(dp);
        }

    }
}
