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
			return Join(head, new[] { "Return", "", ">", "1", ">", "0 1 0 0 0.0", ">", "600 0.0", ">", "y" });
		}

		public static string[] Join(params string[][] parts)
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

		[Fact]
		public void RestartFromSavedStateContinuesTheRun()
		{
			string dir = Driver.NewFolder();
			Driver.Run("OhymosNet", dir, "example.scf example", null, OneHour());
			File.Copy(Path.Combine(dir, "example.tst"), Path.Combine(dir, "next.ist"));
			File.Copy(Path.Combine(dir, "example.tsd"), Path.Combine(dir, "next.isd"));
			File.Copy(Path.Combine(dir, "example.pmt"), Path.Combine(dir, "next.pmt"));
			File.Delete(Path.Combine(dir, "q.txt"));
			var (code, output) = Driver.Run("OhymosNet", dir, "example.scf next", null, OneHour());
			Assert.Equal(0, code);
			string whole = Driver.NewFolder();
			Driver.Run("OhymosNet", whole, "example.scf example", null,
				"Return", "", ">", "1", ">", "0 2 0 0 0.0", ">", "600 0.0", ">", "y");
			Assert.Equal(Driver.Data(whole, "q.txt")[6..], Driver.Data(dir, "q.txt"));
		}

		[Fact]
		public void SubSystemGivesTheSameResultsAsTheFlatModel()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", dir, "subsys.scf subsys", null, OneHour());
			Assert.Equal(0, code);
			string flat = Driver.NewFolder();
			Driver.Run("OhymosNet", flat, "example.scf example", null, OneHour());
			Assert.Equal(Driver.Data(flat, "q.txt"), Driver.Data(dir, "q.txt"));
			Assert.Equal(Driver.Data(flat, "s.txt"), Driver.Data(dir, "s.txt"));
		}

		[Fact]
		public void NonPositiveStepIsRefusedAndAskedAgain()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", dir, "example.scf example", null,
				"Return", "", ">", "1", ">", "0 0 0 0 0.0", "Hit return key", "", ">", "0 1 0 0 0.0",
				">", "600 0.0", ">", "y");
			Assert.Contains("But this produces non-positive time step", output);
			Assert.Equal(7, Driver.Data(dir, "q.txt").Length);
		}

		[Fact]
		public void UnknownOptionPrintsUsageAndExits1()
		{
			var (code, output) = Driver.Run("OhymosNet", Driver.NewFolder(), "-x", null);
			Assert.Equal(1, code);
			Assert.Contains("Unknown option character x", output);
			Assert.Contains("usage:", output);
		}

		[Fact]
		public void StructureFileWithIdsOutOfOrderFails()
		{
			string dir = Driver.NewFolder();
			File.WriteAllText(Path.Combine(dir, "example.scf"),
				File.ReadAllText(Path.Combine(dir, "example.scf")).Replace("1 dam 0 SimpleDam", "2 dam 0 SimpleDam"));
			var (code, output) = Driver.Run("OhymosNet", dir, "example.scf example", null, "Return", "", "Hit return key", "");
			Assert.Contains("was expected, but it was 2", output);
			Assert.False(File.Exists(Path.Combine(dir, "q.txt")));
		}
	}
}
