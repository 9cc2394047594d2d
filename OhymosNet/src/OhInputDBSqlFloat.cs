/*
 * Builds a float data pack from one database row, taking the time from convertDateTime and the
 * value from the column named by _valueColumn.
 */
using System;
using System.Data;

namespace OhymosNet
{
	public class OhInputDBSqlFloat:OhInputDBSql
	{
		public OhInputDBSqlFloat()
		{
			_className = "OhInputDBSqlFloat";
		}
		public override OhDataPack makeDataPack(DataRow aDr)
		{
			IOhTimePointImmutable dt = convertDateTime(aDr);
			float val = (float) aDr[_valueColumn];
			OhDataPackFloat ret = new OhDataPackFloat(dt,val);
			return ret;
		}

		public override String DataType
		{
			get
			{
				return "float";
			}
		}
	}
}
