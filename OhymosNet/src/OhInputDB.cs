using System;
using System.Text;
using System.IO;
using System.Data;

namespace OhymosNet
{
	/// <summary>
	/// Base class of OhInputDBPgSql
	/// </summary>
	public abstract class OhInputDB : OhInputPort
	{

        /// <summary>
        /// Data Type String. I.e. For double, "double" is returned.
        /// </summary>
        /// <value>The type of the data.</value>
        public abstract override string DataType { get; }

		///<summary> DB server name 	</summary>
        ///
		protected internal String _serverName;
		
		///<summary> DB name 			</summary>
        ///
		protected internal String _databaseName;
		
		///<summary> DB time columns 		</summary>
        ///
		protected internal String[] _timeColumns;
		
		///<summary> Input date time format</summary>
        ///
		protected internal InputDateType _inputDateType;
		
		///<summary> DB value column 	</summary>
        ///
		protected internal String _valueColumn;

		///<summary> DB file name 	</summary>
        ///
		protected internal String _dbFile;

        /// <summary>
        /// Input date type
        /// </summary>
        public enum InputDateType
		{
			/// <summary>
			/// Each value equals the number of time columns in the db file. init casts the column
			/// count directly to this type, so these numbers must not change.
			/// </summary>
			SEC = 6,
			
			MIN = 5, 
			
			HOUR = 4, 
			
			DAY = 3, 
			
			TSEC = 2
		}

        /// <summary>
        /// Make a data pack from specified row in data set.
        /// </summary>
        /// <param name="aDr">A dr.</param>
        public abstract OhDataPack makeDataPack(DataRow aDr);

        /// <summary>
        /// Make a data set from database.
        /// </summary>
        public abstract DataSet makeDataSet();

        /// <summary>
        /// Sets the table name.
        /// </summary>
        /// <param name="aTableName">A VAL.</param>
		public virtual void init(String aTableName)
		{
			// Table ports always use port number 0 in this overload.
			base.init(aTableName, 0);
        }

        /// <summary>
        /// Sets the specified name of the table, number of the table and db file.
        /// </summary>
        /// <param name="aTableName">A table name.</param>
        /// <param name="aTableNum">A table num.</param>
        /// <param name="aDbFile">A db file.</param>
		public override void init(String aTableName, int aTableNum, OhStreamReader aDbFile)
		{
			base.init(aTableName, aTableNum);

			// The db file path is read only on the first call. A later re-init, such as the retry
			// in OhInputDBPgSql.makeDataSet, reads the same file again without consuming a word
			// from aDbFile.
			if (_dbFile == null) _dbFile = aDbFile.readWord();
			
			OhStreamReader ohSR = new OhStreamReader(_dbFile, true);
			try
			{
				_serverName = ohSR.readWord();
				ohSR.skipWhites();
				_databaseName = ohSR.readWord();
				ohSR.skipWhites();
                // The third item in the file is a line of time column names separated by spaces.
                // Repeated spaces are ignored.
                _timeColumns = ohSR.ReadLine().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				// For example, 6 names give SEC and 2 give TSEC. A count of 1 or more than 6 gives
				// a value that is not named in the enum, and convertDateTime then throws.
				_inputDateType = (InputDateType) _timeColumns.Length;
				_valueColumn = ohSR.readWord();
			}
			catch (IOException)
			{
				throw new OhError("error occured.", oPrintString("\t"));
			}
			finally
			{
				ohSR.Close();
            }
		}
		
        /// <summary>
        /// Initializes an instance of the <see cref="OhymosNet.OhInputDB"/> class.
        /// </summary>
		public OhInputDB()
		{
			_className = "OhInputDB";
        }

        /// <summary>
        /// Initializes an instance of the <see cref="OhymosNet.OhInputDB"/> class with the specified table name.
        /// </summary>
        /// <param name="aTableName">A table name.</param>
        public OhInputDB(String aTableName)
		{
			_className = "OhInputDB";
			_objectName = aTableName;
			_objectNumber = 0;
        }
		
        /// <summary>
        /// Requests computing an object from which this port get data.
        /// </summary>
        public override void calReq()
		{
			// The database holds all the data the port will get, so a request for more pauses to
			// inform the user and then fails.
			String message = "Cannot get data from " + _objectName;
			OhInterface.pause(message);
			throw new OhCannotGetDataError(message);
		}
		
        /// <summary>
	/// Writes attributes of this object.
        /// </summary>
        /// <param name="aSw">A stream writer.</param>
        /// <param name="aHead">A head write data</param>
        public override void cPrint(StreamWriter aSw, String aHead)
		{
			aSw.WriteLine(aHead + _className + " " + _objectName);
        }
		
        /// <summary>
        /// Writes the attributes of this object.
        /// </summary>
        /// <param name="aSw">A stream writer.</param>
        /// <param name="aHead">A head write data</param>
        public override void oPrint(StreamWriter aSw, String aHead)
        {
            cPrint(aSw, aHead);
        }
		
		/// <summary>
        /// Show attributes that a data table has.
		/// </summary>
		/// <param name="aTable">this data table has attributes</param>
		public void showDataTable(DataTable aTable)
		{
			Console.WriteLine("テーブル {0} は以下の通りです（最初の5行）", aTable.TableName);

			DataColumnCollection drc = aTable.Columns;
			DataRowCollection drr = aTable.Rows;
			
			foreach (DataColumn dc in drc)
				Console.Write(dc.ColumnName + "\t");
			Console.WriteLine();
			StringBuilder sb = new StringBuilder();
			foreach (DataColumn dc in drc)
				sb.Append(dc.ToString());

			// The dash line is as long as the column names plus 4 characters per column to allow
			// for the tabs. For example, names "a" and "bc" give 3 + 8 = 11.
			int tlen = sb.ToString().Length + (drc.Count * 4);
			int i;
			
			for (i = 0; i < tlen; i++)
				Console.Write("-");
			Console.WriteLine();
			
			// At most the first 5 rows are printed.
			int totalnumberofrows = 5;
			if (drr.Count < 5)
				totalnumberofrows = drr.Count;
			
			for (int j = 0; j < totalnumberofrows; j++)
			{
				for (i = 0; i < drc.Count; i++)
				{
					Console.Write(drr[j][i] + "\t");
				}
				Console.WriteLine();
			}
		}
		
        /// <summary>
	/// Input data from DB and make xTime assigned OhDataPack.
        /// </summary>
        public override void inputData()
		{
		    String newest;
			// The count is resynced and old packs are trimmed before new rows are stocked. This
			// requires doSwitch to have created the buffer already.
			setDataPackArray();
			reduceDataPackStock();
			
			DataSet ds = makeDataSet();
			// The table is looked up by the port name, which is also the name makeDataSet passes
			// to Fill.
			DataTable table = ds.Tables[_objectName];
			showDataTable(table);
			
			foreach (DataRow dRow in table.Rows)
			{
				OhDataPack dataPack = makeDataPack(dRow);
				// Rows not newer than the last stocked pack are dropped by dataPackStock, so
				// unsorted rows lose any row that comes after a later one.
				dataPackStock(dataPack);
			}
			setDataPackArray();
			if (NumberOfDataPacks > 0)
			{
                IOhTimePointImmutable newestDataTime = NewestDataTime;
				StringWriter textWriter = new StringWriter();
                // This summary is passed to the top owner only when that owner is an
                // OhTotalSystem. Otherwise it is discarded.
                textWriter.WriteLine("Server: " + _serverName + " Database: " + _databaseName  + OhObject.NEWLINE + "Table: " + _objectName + "  newest data time : " + newestDataTime.Year + " " + newestDataTime.Tsec + " " + newestDataTime.Frac);
                newest = textWriter.ToString();
                OhObject topowner = TopOwner;
                if (topowner != null && topowner is OhTotalSystem)
                    ((OhTotalSystem)topowner).addNewestDataTime(newest);
            }
        }
		
		/// <summary>
		///  Convert DataRow type data to oh_time
		/// </summary>
		/// <param name="aDr"></param>
		/// <returns> Return </returns>
		public IOhTimePointImmutable convertDateTime(DataRow aDr)
		{
			int year = 0;
			int month = 0;
			int day = 0;
			int hour = 0;
			int min = 0;
			int sec = 0;
			long tSec = 0;

		    IOhTimePointImmutable result;
            // Time fields are read by position, so the time columns must come first, in the order
            // listed in the db file. Fields that the chosen type does not read stay 0. For
            // example, MIN sets seconds to 0.
            switch (_inputDateType)
			{
                case InputDateType.SEC:
                    year = (int)aDr[0];
                    month = (int)aDr[1];
                    day = (int)aDr[2];
                    hour = (int)aDr[3];
                    min = (int)aDr[4];
                    sec = (int)aDr[5];
                    result = new OhTimePoint(year, month, day, hour, min, sec);
                    break;

                case InputDateType.MIN:
                    year = (int)aDr[0];
                    month = (int)aDr[1];
                    day = (int)aDr[2];
                    hour = (int)aDr[3];
                    min = (int)aDr[4];
                    result = new OhTimePoint(year, month, day, hour, min, sec);
                    break;

                case InputDateType.HOUR:
                    year = (int)aDr[0];
                    month = (int)aDr[1];
                    day = (int)aDr[2];
                    hour = (int)aDr[3];
                    result = new OhTimePoint(year, month, day, hour, min, sec);
                    break;

                case InputDateType.DAY:
                    year = (int)aDr[0];
                    month = (int)aDr[1];
                    day = (int)aDr[2];
                    result = new OhTimePoint(year, month, day, hour, min, sec);
                    break;

                case InputDateType.TSEC:
                    year = (int)aDr[0];
                    // In TSEC format the second column must hold a 64-bit integer. The other
                    // formats cast every field to int.
                    tSec = (long)aDr[1];
                    result = new OhTimePoint(year, tSec);
                    break;
                default:
                    throw new OhError("Undefined format is used.");
			}
			return result;
		}
		
        /// <summary>
        /// Sends a object as a data.
        /// </summary>
        /// <param name="aDstr">Receive data</param>
        public override void sendByString(String aDstr)
		{
			throw new OhError("This method is not implemented in OhInputDB.");
		}
    }
}
