using System.Data;

namespace OhymosNet
{
	/// <summary> OhInputDBPgSqlFloat データベース入力port for float type (PostgreSQL) class
	/// version 2012-06-12
	/// </summary>
	public class OhInputDBPgSqlFloat : OhInputDBPgSql
	{
		/// <summary> デフォルト・コンストラクタ </summary>
		public OhInputDBPgSqlFloat() 
		{
			_className = "OhInputDBPgSqlFloat";
		}

		/// <summary> データセットから時系列データを作成する。 </summary>
		/// <param name="aDr">	データベースから取り出した1つのデータ配列の参照</param>
		/// <returns>時系列データベース入力port</returns>
		public override OhDataPack makeDataPack(DataRow aDr)
		{
			//データベースから取り出した時刻
			 IOhTimePointImmutable lTp = convertDateTime(aDr);

			// データベースから取り出した浮動小数点型
			float lFloat = (float)aDr[ _valueColumn ];

			// The float cast in the line above needs the column to hold a boxed float (PostgreSQL
			// real); a double column throws InvalidCastException.
			OhDataPackFloat lDpF = new OhDataPackFloat(lTp, lFloat);

			return lDpF;
		} // makeDataPack(DataRow aDr)

		/// <summary> データ型を返す。 </summary>
		/// <returns>データ型("float")</returns>
		public override string DataType { get { return "float"; } }
	}
}
