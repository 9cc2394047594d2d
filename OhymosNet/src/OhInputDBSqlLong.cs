/*
 * Turns one SQL Server result row into a long data pack, with the time from convertDateTime and
 * the value from the configured value column.
 */
using System.Data;
using System.Data.SqlClient;

namespace OhymosNet
{
    public class OhInputDBSqlLong : OhInputDBSql
    {
        public OhInputDBSqlLong()
        {
            this._className = "OhInputDBSqlLong";
        }
        public override OhDataPack makeDataPack(DataRow aDr)
        {
            IOhTimePointImmutable dataTime = convertDateTime(aDr);
            // The cell must hold a boxed Int64; an int, a decimal or DBNull throws
            // InvalidCastException here.
            long dataValue = (long)aDr[this._valueColumn];
            OhDataPackLong dp = new OhDataPackLong(dataTime, dataValue);
            return dp;
        }
		
        public override string DataType
        {
            get
            {
                return "long";
            }

        }
    }
}
