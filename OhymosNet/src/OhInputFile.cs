/*
 * Abstract file input port that turns a text file into stocked data packs, one per data line, with
 * each subclass's makeDataPack parsing the line. inputData rereads the file only when its
 * last-write time has moved past the time recorded at the previous read, so repeated calls on an
 * unchanged file add nothing. Option lines starting with "#&" go to parseSpecLine in file order,
 * between the data lines. After a read that leaves packs stocked, the newest data time is reported
 * to the top owner when that owner is an OhTotalSystem.
 */
using System;
using System.IO;

namespace OhymosNet
{

    public abstract class OhInputFile : OhInputPort
    {
        public override abstract string DataType { get; }

        public abstract OhDataPack makeDataPack(string aLineData);

        /// <summary>
        /// Ticks of the file's last write time at the previous read. Starting at long.MinValue lets
        /// the first read go ahead whenever the file exists.
        /// </summary>
        protected internal long _fileTimeAtInput;

        public virtual void init(string aFileName)
        {
            // For files the object number is fixed at 0.
            base.init(aFileName, 0);

        }

        public OhInputFile()
            : base()
        {
            this._fileTimeAtInput = long.MinValue;
            this._className = "OhInputFile";
        }


        public OhInputFile(string aFileName)
            : base()
        {
            this._fileTimeAtInput = long.MinValue;
            this._className = "OhInputFile";
            this._objectName = aFileName;
            this._objectNumber = 0;
        }

        /// <summary>
        /// Never returns normally: it pauses with the message, then throws OhCannotGetDataError
        /// naming the file.
        /// </summary>
        public override void calReq()
        {
            string msg = "Cannot get data from " + this._objectName;
            OhInterface.pause(msg);
            throw new OhCannotGetDataError(msg);
        }

        public override void cPrint(StreamWriter aSw, string aHead)
        {
            aSw.WriteLine(aHead + this._className + " " + this._objectName);
        }

        public override void inputData()
        {
            // These two calls come before the file check, so they run on every call, even when the
            // file is unchanged or missing.
            this.setDataPackArray();
            this.reduceDataPackStock();
            FileInfo fi = new FileInfo(this._objectName);
            // FileInfo resolves a relative name against the current directory. A missing file is
            // an OhError, not an empty read.
            if (!System.IO.File.Exists(fi.FullName))
            {
                throw new OhError("Cannot find the file \"" + this._objectName + "\"");
            }

            // Equal or older ticks skip the whole read, so packs already stocked from this version
            // are not stocked twice.
            if (fi.LastWriteTime.Ticks > this._fileTimeAtInput)
            {
                // The time is recorded before reading, so if the read then fails, this same file
                // version is skipped on the next call.
                this._fileTimeAtInput = fi.LastWriteTime.Ticks;

                StreamReader reader = null;
                string line = null;
                try
                {
                    reader = new StreamReader(this._objectName, System.Text.Encoding.Default);
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Blank lines, lines starting with a space or tab, a lone "#", and "#"
                        // lines whose second character is not "&" are all ignored. Each length
                        // check comes before the Substring that would throw on a shorter line.
                        if (line.Length == 0)
                        {
                            continue;
                        }
                        if (line.Substring(0, 1).Equals(" ") | line.Substring(0, 1).Equals("\t"))
                        {
                            continue;
                        }
                        if (line.Substring(0, 1).Equals("#"))
                        {
                            if (line.Length <= 1)
                            {
                                continue;
                            }
                            if (line.Substring(1, 1).Equals("&"))
                            {
                                // The whole line, including the leading "#&", goes to
                                // parseSpecLine.
                                this.parseSpecLine(line);
                            }
                        }
                        else
                        {
                            // Every other line is a data line. An exception from makeDataPack that
                            // is not an IOException leaves inputData after the reader is closed.
                            this.dataPackStock(this.makeDataPack(line));
                        }
                    }
                }
                catch (System.IO.IOException ioe)
                {
                    // The new message names the file and adds the port's printed description,
                    // indented with a tab.
                    ioe = new System.IO.IOException("Cannot open " + this._objectName + "." + OhObject.NEWLINE + this.oPrintString("\t"));
                    throw ioe;
                }
                finally
                {
                    // The reader is closed on success and on any exception. A failing close raises
                    // its own IOException with the same kind of message.
                    if (reader != null)
                    {
                        try
                        {
                            reader.Close();
                        }
                        catch (System.IO.IOException ioe)
                        {
                            ioe = new System.IO.IOException("Cannot close " + this._objectName + "." + OhObject.NEWLINE + this.oPrintString("\t"));
                            throw ioe;
                        }
                    }
                }
                // Runs again after stocking, before NumberOfDataPacks and NewestDataTime are read
                // below.
                this.setDataPackArray();
                if (this.NumberOfDataPacks > 0)
                {
                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    IOhTimePointImmutable tCrnt = this.NewestDataTime;
                    // The text is "File: " and the file name, then "  newest data time : " with
                    // the year, seconds and fraction of the newest pack, ending in a line break
                    // from WriteLine.
                    sw.WriteLine("File: " + this._objectName + "  newest data time : " + tCrnt.Year + " " + tCrnt.Tsec + " " + tCrnt.Frac);
                    string str = sw.ToString();
                    OhObject top = this.TopOwner;
                    if ((top != null) && (top is OhTotalSystem))
                    {
                        ((OhTotalSystem)top).addNewestDataTime(str);
                    }

                }
            }
        }

        public override void oPrint(StreamWriter aSw, string aHead)
        {
            this.cPrint(aSw, aHead);
        }

        /// <summary>
        /// Reads a line of the form "#&amp; option value". Matching starts at index 3, after
        /// "#&amp;" and one separator character, and the first word followed by a space is the
        /// option, compared case-insensitively. For "#&amp; dctvec X" the option is "dctvec" and
        /// the value is " X", taken from index 9 with its leading space. Only dctvec is known here;
        /// any other option, or a line with no word followed by a space, raises OhError naming the
        /// file.
        /// </summary>
        public virtual void parseSpecLine(string aSpecLine)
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

    }
}
