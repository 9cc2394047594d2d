/*
 * Loads a PostgreSQL table into a DataSet for the DB input port. makeDataSet asks on the console
 * for a user ID and password, builds a connection string from the server and database that init
 * read from the db file, and fills one table with the configured time columns followed by the
 * value column. A failed fill prints a notice and prompts again, first rereading the db file, so
 * the loop ends only when a fill succeeds.
 */
using System;
using System.Data;
using Npgsql;
using System.Text;

namespace OhymosNet
{
	/// <summary>
	/// Base class of input ports that read data from PostgreSQL
	/// </summary>
	public abstract class OhInputDBPgSql:OhInputDB
	{
        /// <summary>
        /// Initializes an instance of the <see cref="OhymosNet.OhInputDBPgSql"/> class.
        /// </summary>
		public OhInputDBPgSql()
		{
			_className = "OhInputDBPgSql";
        }

        /// <summary>
        /// Sets the name of the port.
        /// </summary>
        /// <param name="aPortName">A port name.</param>
        /// <param name="aPortNum">A port num.</param>
        public override void init(String aPortName, int aPortNum)
		{
             base.init(aPortName, aPortNum);
        }

        /// <summary>
        /// Makes a DataSet.
        /// </summary>
        public override DataSet makeDataSet()
        {
            Console.WriteLine("サーバ\t\t{0}", _serverName);
            Console.WriteLine("データベース\t{0}", _databaseName);
            Console.WriteLine("テーブル\t{0}", _objectName);
            Console.WriteLine("に接続します");
            Console.WriteLine();
            var set = new DataSet();
            var flag = false;
            //Read DB information
            while (true)
            {
                Console.Write("データベースに接続するためのユーザーIDを入力してください" + OhObject.NEWLINE + ">");
                var user = System.Console.ReadLine();
                Console.Write("パスワードを入力してください" + OhObject.NEWLINE + ">");
                var password = System.Console.ReadLine();
                // On a retry the db file is read again so that edits made to it since the last
                // attempt take effect; because _dbFile is already set, init reopens that path
                // itself instead of reading a path from dbFileReader.
                if (flag)
                {
                    var dbFileReader = new OhStreamReader(_dbFile);
                    var tableName = _objectName;
                    var number = _objectNumber;
                    _objectName = null;
                    _objectNumber = -1;
                    init(tableName, number, dbFileReader);
                }
                var connectionStringBuilder = new NpgsqlConnectionStringBuilder();
                connectionStringBuilder["Server"] = _serverName;
                connectionStringBuilder["User Id"] = user;
                connectionStringBuilder["Password"] = password;
                connectionStringBuilder["Database"] = _databaseName;
                var connectionString = connectionStringBuilder.ConnectionString;
                // Time columns come first and the value column last, because convertDateTime reads
                // the time fields by position starting at index 0. With time columns a and b,
                // value column v and table t, the text is "select a,b,v from t".
                var stbCommandText = new StringBuilder("select ");
                for (var i = 0; i < _timeColumns.Length; ++i)
                {
                    var column = _timeColumns[i];
                    stbCommandText.Append(column + ",");
                }
                stbCommandText.Append(_valueColumn + " from " + _objectName);
                var commandText = stbCommandText.ToString();
                var dataAdapter = new NpgsqlDataAdapter(commandText, connectionString);
                //Make data set
                try
                {
                    Console.WriteLine("Connecting the database...");
                    // The table is named after _objectName because inputData looks it up in the
                    // DataSet by that name.
                    dataAdapter.Fill(set, _objectName);
                }
                catch (NpgsqlException)
                {
                    Console.WriteLine("ユーザーID、パスワード、またはdbファイルの内容が間違っています");
                    Console.WriteLine("ユーザーID、パスワード、またはdbファイルの内容を確認してください");
                    flag = true;
                    continue;
                }
                break;
            }
            return set;
        }
    }
}
