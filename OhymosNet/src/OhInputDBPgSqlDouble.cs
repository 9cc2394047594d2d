/*
 * Builds double-valued packs from database rows, taking the time from convertDateTime and the
 * value from _valueColumn. That column must hold a boxed double, or the cast throws.
 */
using System.Data;

namespace OhymosNet
{
	public class OhInputDBPgSqlDouble:OhInputDBPgSql
	{
		public OhInputDBPgSqlDouble() : base()
		{
			_className = "OhInputDBPgSqlDouble";
		}

		public override OhDataPack makeDataPack(DataRow aDr)
		{
			IOhTimePointImmutable dt = convertDateTime(aDr);
			double dataValueDouble = (double) aDr[_valueColumn];

			OhDataPackDouble dp = new OhDataPackDouble(dt, dataValueDouble);

			return dp;
		}

		public override string DataType
		{
			get
			{
				return "double";
			}
		}
	}
}
