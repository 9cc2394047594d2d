/*
 * Turns one PostgreSQL result row into a long data pack, with the time from convertDateTime and
 * the value from the configured value column.
 */
using System.Data;
using Npgsql;



namespace OhymosNet
{
    public class OhInputDBPgSqlLong : OhInputDBPgSql
    {
        public OhInputDBPgSqlLong()
        {
            this._className = "OhInputDBPgSqlLong";
        }

        public override OhDataPack makeDataPack(DataRow aDr)
        {
            IOhTimePointImmutable dataTime = convertDateTime(aDr);
            // Unboxing to long needs the cell to hold an Int64; any other type or DBNull throws
            // InvalidCastException.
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
