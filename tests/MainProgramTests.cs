/*
 * Drives the main program through whole runs of the example models and checks the series and state
 * files they write. The tests cover restarts, sub-systems, a run continued after "n" at the quit
 * prompt, refused time steps and fatal input errors. OneHour and Join build the prompt/answer
 * lists that Driver.Run consumes in pairs, and other test classes reuse them.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace OhymosNet.Tests
{
	public class MainProgramTests
	{
		/// <summary>The example's answers for a one-hour run in 600 s increments.</summary>
		public static string[] OneHour(params string[] head)
		{
			// Any head answers come first, such as the file names OhymosNet2 asks for.
			return Join(head, new[] { "Return", "", ">", "1", ">", "0 1 0 0 0.0", ">", "600 0.0", ">", "y" });
		}

		public static T[] Join<T>(params T[][] parts)
		{
			return parts.SelectMany(p => p).ToArray();
		}

		[Fact]
		public void ExampleRunWritesSeriesAndTerminalFiles()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", dir, "example.scf example", null, OneHour());
			Assert.Equal(0, code);
			var q = Driver.Data(dir, "q.txt");
			Assert.Equal("2000 600 0 6.4336682571073505", q[1]);
			Assert.Equal("2000 3600 0 9.246980798948869", q[6]);
			Assert.Equal("2000 3600 0 15940.496500946003", Driver.Data(dir, "s.txt")[6]);
			string tst = File.ReadAllText(Path.Combine(dir, "example.tst"));
			Assert.Contains("15940.496500946003 # _storageCrnt (m^3)", tst);
			Assert.Contains("15.61745199737217 # Section 4", tst);
			Assert.Contains("(15940.496500946003)", File.ReadAllText(Path.Combine(dir, "example.tsd")));
		}

		[Fact]
		public void AnswersPipedAllAtOnceAreEachRead()
		{
			string dir = Driver.NewFolder();
			// An empty prompt matches at once, since IndexOf with "" returns the start index, so
			// every answer is written at once without waiting for its prompt.
			var (code, output) = Driver.Run("OhymosNet", dir, "example.scf example", null, "", "", "", "1", "", "0 1 0 0 0.0", "", "600 0.0", "", "y");
			Assert.Equal(0, code);
			Assert.Equal("2000 3600 0 9.246980798948869", Driver.Data(dir, "q.txt")[6]);
		}

		[Fact]
		public void DoubleDashEndsTheOptions()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", dir, "-- example.scf example", null, OneHour());
			Assert.Equal(0, code);
			// Seven rows: 0 to 3600 s in 600 s steps.
			Assert.Equal(7, Driver.Data(dir, "q.txt").Length);
		}

		[Fact]
		public void NoAtQuitAsksForANewStepAndGoesOn()
		{
			string once = Driver.NewFolder();
			Driver.Run("OhymosNet", once, "example.scf example", null,
				"Return", "", ">", "1", ">", "0 2 0 0 0.0", ">", "600 0.0", ">", "y");
			string twice = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", twice, "example.scf example", null,
				"Return", "", ">", "1", ">", "0 1 0 0 0.0", ">", "600 0.0", "Quit?", "n",
				"current time (year sec frac) = 2000 3600 0", "0 1 0 0 0.0", "increment", "600 0.0", "Quit?", "y");
			Assert.Equal(0, code);
			Assert.Equal(13, Driver.Data(once, "q.txt").Length);
			Assert.Equal(Driver.Data(once, "q.txt"), Driver.Data(twice, "q.txt"));
		}

		/// <summary>
		/// Runs model.scf for an hour from the files named b, then for another hour from its
		/// .tst and .tsd, which end in a line of blanks as an editor may leave them; the second
		/// run must write what a two-hour run writes for its second hour.
		/// </summary>
		static void AssertRestartContinuesTheRun(string model, string b)
		{
			string dir = Driver.NewFolder();
			Driver.Run("OhymosNet", dir, model + ".scf " + b, null, OneHour());
			// The saved state (.tst, .tsd) becomes the next run's initial state (.ist, .isd) under
			// the base name next, with the parameter file copied beside it.
			File.Copy(Path.Combine(dir, b + ".tst"), Path.Combine(dir, "next.ist"));
			File.Copy(Path.Combine(dir, b + ".tsd"), Path.Combine(dir, "next.isd"));
			File.Copy(Path.Combine(dir, b + ".pmt"), Path.Combine(dir, "next.pmt"));
			File.AppendAllText(Path.Combine(dir, "next.ist"), " \t");
			File.AppendAllText(Path.Combine(dir, "next.isd"), " \t");
			// Deleting q.txt leaves only the second run's rows, 3600 to 7200 s.
			File.Delete(Path.Combine(dir, "q.txt"));
			var (code, output) = Driver.Run("OhymosNet", dir, model + ".scf next", null, OneHour());
			Assert.Equal(0, code);
			string whole = Driver.NewFolder();
			Driver.Run("OhymosNet", whole, model + ".scf " + b, null,
				"Return", "", ">", "1", ">", "0 2 0 0 0.0", ">", "600 0.0", ">", "y");
			// The two-hour run's rows from index 6 (3600 s) to 12 (7200 s) must match the
			// restarted run's seven rows.
			Assert.Equal(Driver.Data(whole, "q.txt")[6..], Driver.Data(dir, "q.txt"));
		}

		[Fact]
		public void RestartFromSavedStateContinuesTheRun()
		{
			AssertRestartContinuesTheRun("example", "example");
		}

		[Fact]
		public void SubSystemAndUpstreamRiverRestartFromSavedState()
		{
			AssertRestartContinuesTheRun("subsys", "subsys");
			AssertRestartContinuesTheRun("rivers", "rivers");
		}

		[Fact]
		public void SubSystemGivesTheSameResultsAsTheFlatModel()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", dir, "subsys.scf subsys", null, OneHour());
			Assert.Equal(0, code);
			string flat = Driver.NewFolder();
			Driver.Run("OhymosNet", flat, "example.scf example", null, OneHour());
			// Wrapping the model in a sub-system must not change any value.
			Assert.Equal(Driver.Data(flat, "q.txt"), Driver.Data(dir, "q.txt"));
			Assert.Equal(Driver.Data(flat, "s.txt"), Driver.Data(dir, "s.txt"));
		}

		[Fact]
		public void NonPositiveOrNonNumericStepIsRefusedAndAskedAgain()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", dir, "example.scf example", null,
				"Return", "", ">", "1", ">", "0 0 0 0 0.0", "Hit return key", "", ">", "0 one 0 0 0.0",
				"Invalid input", "", ">", "1999 31535400 0.0", "Hit return key", "", ">", "0 1 0 0 0.0",
				">", "ten 0.0", "Invalid input", "", ">", "600 0.0", "Quit?", "n",
				">", "2000 0 0.0", "Hit return key", "", ">", "2000 7200 0.0", ">", "600 0.0", ">", "y");
			Assert.Equal(0, code);
			Assert.Equal(4, output.Split("But this produces non-positive time step").Length);
			Assert.Equal(13, Driver.Data(dir, "q.txt").Length);
		}

		[Fact]
		public void UnknownOptionPrintsUsageAndExits1()
		{
			var (code, output) = Driver.Run("OhymosNet", Driver.NewFolder(), "-x", null);
			// An unknown option prints the usage and exits with code 1.
			Assert.Equal(1, code);
			Assert.Contains("Unknown option character x", output);
			Assert.Contains("usage:", output);
		}

		[Fact]
		public void StructureFileWithIdsOutOfOrderFails()
		{
			string dir = Driver.NewFolder();
			// Changing the dam's id to 2 breaks the sequence; the run stops before any step, so no
			// q.txt is written.
			File.WriteAllText(Path.Combine(dir, "example.scf"),
				File.ReadAllText(Path.Combine(dir, "example.scf")).Replace("1 dam 0 SimpleDam", "2 dam 0 SimpleDam"));
			var (code, output) = Driver.Run("OhymosNet", dir, "example.scf example", null, "Return", "", "Hit return key", "");
			Assert.Contains("was expected, but it was 2", output);
			Assert.False(File.Exists(Path.Combine(dir, "q.txt")));
		}
	}
}
