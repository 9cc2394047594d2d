/*
 * Turns one SQL Server result row into an int data pack, with the time from convertDateTime and
 * the value from the configured value column.
 */
using System.Data;
using System.Data.SqlClient;

namespace OhymosNet
{
    public class OhInputDBSqlInt : OhInputDBSql
    {
        public OhInputDBSqlInt()
        {
            this._className = "OhInputDBSqlInt";
        }
        public override OhDataPack makeDataPack(DataRow aDr)
        {
            IOhTimePointImmutable dataTime = convertDateTime(aDr);
            // The cell must hold a boxed Int32; a long, a decimal or DBNull throws
            // InvalidCastException here.
            int dataValue = (int)aDr[this._valueColumn];
            OhDataPackInt dp = new OhDataPackInt(dataTime, dataValue);
            return dp;
        }
		
        public override string DataType
        {
            get
            {
                return "int";
            }

        }
    }
}
