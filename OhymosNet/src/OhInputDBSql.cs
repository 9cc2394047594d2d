using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace OhymosNet
{
    /// <summary>
    /// Abstract base for reading a SQL Server table. Subclasses turn each DataRow into a pack.
    /// </summary>
    public abstract class OhInputDBSql : OhInputDB
    {
        public OhInputDBSql()
        {
            this._className = "OhInputDBSql";
        }
        public override void init(string aTableName, int aTableNum) { base.init(aTableName, aTableNum); }
        /// <summary>
        /// Blocks on console input: it asks y or n until one is typed, and on "n" it prompts for a
        /// user ID and password. The query selects the time columns, then the value column. With
        /// time columns Y,T, value column V and table tbl it is "select Y,T,V from tbl". After a
        /// SqlException it prompts again and rereads the db file through init before building the
        /// connection string and the query, so edits to that file take effect. It loops until Fill
        /// succeeds.
        /// </summary>
        public override DataSet makeDataSet() { System.Console.WriteLine("サーバ\t\t{0}", this._serverName); System.Console.WriteLine("データベース\t{0}", this._databaseName); System.Console.WriteLine("テーブル\t{0}", this._objectName); System.Console.WriteLine("に接続します"); System.Console.WriteLine(); DataSet ds = new DataSet(); bool loopFlag = false; while (true) { System.Console.Write("Windows認証を使用しますか？y or n" + NEWLINE + ">"); string reply = System.Console.ReadLine(); while ((reply != "y") && (reply != "n")) { reply = OhInterface.getReply("文字が無効です。正しく入力してください。y or n", ""); } if (loopFlag) { OhStreamReader sr = new OhStreamReader(this._dbFile); string tableName = this._objectName; int tableNum = this._objectNumber; this._objectName = null; this._objectNumber = -1; this.init(tableName, tableNum, sr); } SqlConnectionStringBuilder sqlconnectionstringbuilder = new SqlConnectionStringBuilder(); sqlconnectionstringbuilder["Server"] = this._serverName; sqlconnectionstringbuilder["Database"] = this._databaseName; sqlconnectionstringbuilder["integrated Security"] = true; if (reply == "n") { sqlconnectionstringbuilder["integrated Security"] = false; System.Console.Write("データベースに接続するためのユーザーIDを入力してください" + NEWLINE + ">"); string userid = System.Console.ReadLine(); sqlconnectionstringbuilder["User ID"] = userid; System.Console.Write("パスワードを入力してください" + NEWLINE + ">"); string password = System.Console.ReadLine(); sqlconnectionstringbuilder["Password"] = password; } string connectionString = sqlconnectionstringbuilder.ConnectionString; StringBuilder sql = new StringBuilder("select "); foreach (string column in this._timeColumns) sql.Append(column + ","); sql.Append(this._valueColumn + " from " + this._objectName); string selectQuery = sql.ToString(); SqlDataAdapter dataAdapter = new SqlDataAdapter(selectQuery, connectionString); try { System.Console.WriteLine("Connecting the database..."); dataAdapter.Fill(ds, this._objectName); } catch (SqlException) { System.Console.WriteLine("ユーザーID、パスワード、またはdbファイルの内容が間違っています"); System.Console.WriteLine("ユーザーID、パスワード、またはdbファイルの内容を確認してください"); loopFlag = true; continue; } break; } return ds; }
    }
}
