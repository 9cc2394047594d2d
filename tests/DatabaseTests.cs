/*
 * Checks the PostgreSQL and SQL Server database input ports end to end. Each test builds its table
 * directly with Npgsql, points a fresh copy of the river model at that table through a db file,
 * answers the program's login prompts and then checks the series it writes. The SQL Server port
 * goes through SqlDataAdapter.Fill in stubs/SqlClient. That method maps Server, Database and the
 * credentials onto an Npgsql connection string and rethrows NpgsqlException as SqlException, so a
 * failed login reaches the port as an ordinary SqlException.
 */
using System;
using System.IO;
using Npgsql;
using Xunit;

namespace OhymosNet.Tests
{
	/// <summary>
	/// The database ports against the PostgreSQL server that .ci/run sets up (role and password
	/// ohymos, database ohdb). Tables are made here; the SQL Server ports reach the same server
	/// through the stand-in in stubs/SqlClient.
	/// </summary>
	public class DatabaseTests
	{
		/// <summary>
		/// Used only to build the fixtures; the program under test connects with the names and
		/// passwords typed at its prompts.
		/// </summary>
		const string Connection = "Host=localhost;Database=ohdb;Username=ohymos;Password=ohymos";

		/// <summary>Makes a table; each row's values are given in the order of the columns.</summary>
		static void Table(string name, string columns, params object[][] rows)
		{
			using var db = new NpgsqlConnection(Connection);
			db.Open();
			// Dropping first lets a test run again on the same server and still find exactly its
			// own rows; name and columns are spliced into the SQL text.
			new NpgsqlCommand("drop table if exists " + name + "; create table " + name + " (" + columns + ")", db).ExecuteNonQuery();
			foreach (var row in rows)
			{
				// Each value is bound as @p0, @p1, … on a fresh command per row, so parameters
				// never pile up; Npgsql types each by its CLR type, which must match the column
				// (int for integer, long for bigint, float for real).
				var names = new string[row.Length];
				var insert = new NpgsqlCommand { Connection = db };
				for (int i = 0; i < row.Length; i++)
				{
					names[i] = "@p" + i;
					insert.Parameters.AddWithValue(names[i], row[i]);
				}
				insert.CommandText = "insert into " + name + " values (" + string.Join(",", names) + ")";
				insert.ExecuteNonQuery();
			}
		}

		/// <summary>A table holding the rows of the example's rain.txt.</summary>
		static void RainTable(string name)
		{
			// Thirteen rows 600 s apart cover 0 to 7200 s; row i holds 10 + i, so row 12 is tsec
			// 7200 with 22.0. The 600L keeps tsec a long for the bigint column.
			var rows = new object[13][];
			for (int i = 0; i < 13; i++)
				rows[i] = new object[] { 2000, 600L * i, 10.0 + i };
			Table(name, "yr integer, tsec bigint, val double precision", rows);
		}

		/// <summary>The one-river model with its rain read by the given port from a db file.</summary>
		static string RiverFromDatabase(string port, string server)
		{
			string dir = Driver.NewFolder();
			string scf = Path.Combine(dir, "river.scf");
			// Replace changes nothing if the file's text differs from this exact phrase, and the
			// model would then quietly go on reading rain.txt.
			File.WriteAllText(scf, File.ReadAllText(scf).Replace("0 rain.txt OhInputFileDouble", "0 " + port + " rain.db"));
			// The lines hold, in this order, the server, the database, the time column names and
			// the value column, as every test here writes them.
			File.WriteAllText(Path.Combine(dir, "rain.db"), server + "\nohdb\nyr tsec\nval\n");
			return dir;
		}

		/// <summary>
		/// The same time-step answers as MainProgramTests.OneHour, keyed to longer prompt text.
		/// </summary>
		static readonly string[] Step = { "time step (day", "0 1 0 0 0.0", "increment", "600 0.0", "Quit?", "y" };

		static void AssertRiverSeries(string dir)
		{
			// Data drops comment lines, so q[k] is the row at 600·k s: q[1] is at 600 s and q[6]
			// at 3600 s.
			var q = Driver.Data(dir, "q.txt");
			Assert.Equal("2000 600 0 8.584170642768376", q[1]);
			Assert.Equal("2000 3600 0 15.61745199737217", q[6]);
		}

		[Fact]
		public void PostgreSqlPortAsksAgainAfterAWrongPasswordAndReadsTheRows()
		{
			RainTable("rain_pg");
			string dir = RiverFromDatabase("rain_pg OhInputDBPgSqlDouble", "localhost");
			// After the wrong password the dialog goes straight back to the user ID; the check
			// message is asserted only in the output.
			var (code, output) = Driver.Run("OhymosNet", dir, "river.scf river", null, MainProgramTests.Join(new[] {
				"Return", "", ">", "1", "ユーザーIDを入力", "ohymos", "パスワードを入力", "wrong",
				"ユーザーIDを入力", "ohymos", "パスワードを入力", "ohymos" }, Step));
			Assert.Equal(0, code);
			Assert.Contains("dbファイルの内容を確認してください", output);
			AssertRiverSeries(dir);
		}

		[Fact]
		public void PostgreSqlTypedColumnsAndSixTimeColumnsAreRead()
		{
			// Rows at 00:00 and 00:10 of 1 January give tsec 0 and 600. 5000000000 exceeds the int
			// range, so the bigint path is exercised; 1.5 and 2.5 are exact in float, so they
			// print without rounding noise.
			Table("typed_pg", "yr integer, mo integer, dy integer, hr integer, mi integer, se integer, fv real, iv integer, lv bigint",
				new object[] { 2000, 1, 1, 0, 0, 0, 1.5f, 7, 5000000000L },
				new object[] { 2000, 1, 1, 0, 10, 0, 2.5f, 8, 6000000000L });
			string dir = Driver.NewFolder();
			foreach (string v in new[] { "f", "i", "l" })
				File.WriteAllText(Path.Combine(dir, v + ".db"), "localhost\nohdb\nyr mo dy hr mi se\n" + v + "v\n");
			// Asked once for each of f.db, i.db and l.db.
			string[] login = { "ユーザーIDを入力", "ohymos", "パスワードを入力", "ohymos" };
			var (code, output) = Driver.Run("OhymosNet", dir, "typed.scf river", null, MainProgramTests.Join(
				new[] { "Return", "", ">", "1" }, login, login, login, Step));
			Assert.Equal(0, code);
			Assert.Equal(new[] { "2000 0 0 1.5", "2000 600 0 2.5" }, Driver.Data(dir, "tf.txt"));
			Assert.Equal(new[] { "2000 0 0 7", "2000 600 0 8" }, Driver.Data(dir, "ti.txt"));
			Assert.Equal(new[] { "2000 0 0 5000000000", "2000 600 0 6000000000" }, Driver.Data(dir, "tl.txt"));
		}

		[Fact]
		public void SqlServerPortRefusesOtherRepliesAndAsksAgainAfterAWrongPassword()
		{
			RainTable("rain_ms");
			string dir = RiverFromDatabase("rain_ms OhInputDBSqlDouble", "localhost");
			// The first question only takes y or n; "x" is refused and asked again, and "n" leads
			// to the user ID and password prompts.
			var (code, output) = Driver.Run("OhymosNet", dir, "river.scf river", null, MainProgramTests.Join(new[] {
				"Return", "", ">", "1", "y or n", "x", "文字が無効です", "n", "ユーザーIDを入力", "ohymos", "パスワードを入力", "wrong",
				"dbファイルの内容を確認してください", "n", "ユーザーIDを入力", "ohymos", "パスワードを入力", "ohymos" }, Step));
			Assert.Equal(0, code);
			AssertRiverSeries(dir);
		}

		[Fact]
		public void SqlServerPortRetryUsesTheDatabaseNameCorrectedInTheDbFile()
		{
			RainTable("rain_ms_fix");
			string dir = RiverFromDatabase("rain_ms_fix OhInputDBSqlDouble", "localhost");
			string db = Path.Combine(dir, "rain.db");
			// The db file starts with a database that does not exist, so the first connection
			// fails.
			File.WriteAllText(db, "localhost\nnodb\nyr tsec\nval\n");
			// Driver calls this only once the check prompt has appeared, so the retry succeeds
			// only if the port reads rain.db again.
			Func<string> correct = () => { File.WriteAllText(db, "localhost\nohdb\nyr tsec\nval\n"); return "n"; };
			var (code, output) = Driver.Run("OhymosNet", dir, "river.scf river", null, MainProgramTests.Join(new object[] {
				"Return", "", ">", "1", "y or n", "n", "ユーザーIDを入力", "ohymos", "パスワードを入力", "ohymos",
				"dbファイルの内容を確認してください", correct, "ユーザーIDを入力", "ohymos", "パスワードを入力", "ohymos" }, Step));
			Assert.Equal(0, code);
			AssertRiverSeries(dir);
		}

		[Fact]
		public void SqlServerPortWithWindowsAuthenticationConnectsAsTheCurrentUser()
		{
			RainTable("rain_ms_peer");
			// Npgsql takes a host starting with "/" as a socket folder, and answering "y" makes
			// Fill connect as Environment.UserName with no password, so the dialog has no
			// credential prompts.
			string dir = RiverFromDatabase("rain_ms_peer OhInputDBSqlDouble", "/var/run/postgresql");
			var (code, output) = Driver.Run("OhymosNet", dir, "river.scf river", null, MainProgramTests.Join(new[] {
				"Return", "", ">", "1", "y or n", "y" }, Step));
			Assert.Equal(0, code);
			AssertRiverSeries(dir);
		}
	}
}
