// Stand-in for SQL Server's client (System.Data.SqlClient), used because no SQL Server can run
// on these machines. It holds only the members OhInputDBSql calls and hands each query to
// PostgreSQL through Npgsql. Integrated security connects as the current operating-system user
// with no password (peer authentication when Server names the local socket folder).
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace System.Data.SqlClient
{
	public class SqlConnectionStringBuilder : DbConnectionStringBuilder
	{
	}

	public class SqlException : DbException
	{
		public SqlException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	public class SqlDataAdapter
	{
		private readonly string _selectCommandText;
		private readonly string _connectionString;

		public SqlDataAdapter(string selectCommandText, string connectionString)
		{
			_selectCommandText = selectCommandText;
			_connectionString = connectionString;
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			var sql = new DbConnectionStringBuilder { ConnectionString = _connectionString };
			var pg = new NpgsqlConnectionStringBuilder
			{
				Host = (string)sql["Server"],
				Database = (string)sql["Database"],
			};
			if (Convert.ToBoolean(sql["integrated Security"]))
			{
				pg.Username = Environment.UserName;
			}
			else
			{
				pg.Username = (string)sql["User ID"];
				pg.Password = (string)sql["Password"];
			}
			try
			{
				return new NpgsqlDataAdapter(_selectCommandText, pg.ConnectionString).Fill(dataSet, srcTable);
			}
			catch (NpgsqlException e)
			{
				throw new SqlException(e.Message, e);
			}
		}
	}
}
