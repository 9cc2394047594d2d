using System.Data;

namespace OhymosNet
{
	/// <summary> OhInputDBSql 時系列データベース入力port class 
	/// version 2016-08-23
	/// </summary>
	public class OhInputDBSqlDouble : OhInputDBSql
	{
		/// <summary> デフォルト・コンストラクタ </summary>
		public OhInputDBSqlDouble() 
		{
			_className = "OhInputDBSqlDouble";
		}

		/// <summary> データセットから時系列データを作成する。 </summary>
		/// <param name="aDr">	データベースから取り出した1つのデータ配列の参照</param>
		/// <returns>時系列データベース入力port</returns>
		public override OhDataPack makeDataPack(DataRow aDr)
		{
			//データベースから取り出した時刻
			 IOhTimePointImmutable lTp = convertDateTime(aDr);
			// The direct cast needs the column to hold a boxed double; other numeric column types
			// throw InvalidCastException.
			double lDouble = (double)aDr[_valueColumn];

			OhDataPackDouble lDpD = new OhDataPackDouble(lTp, lDouble);

			return lDpD;
		} // makeDataPack(DataRow aDr)

		/// <summary> データ型を返す。 </summary>
		/// <returns>データ型("double")</returns>
		public override string DataType { get { return "double"; } }
	}
}
