/*
 * Runs ports.scf, in which typed input file ports feed output file ports, and checks what those
 * outputs receive. Option lines at the head of an input file set its connection type and a
 * multiplying factor. The q.txt value matches the plain example run, so adding the ports leaves
 * the model's results unchanged.
 */
using System.IO;
using Xunit;

namespace OhymosNet.Tests
{
	/// <summary>
	/// The example plus Float, Int and Long input file ports connected straight to output file
	/// ports (ports.scf).
	/// </summary>
	public class FilePortTests
	{
		[Fact]
		public void TypedInputFilesAreWrittenByTypedOutputFiles()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet", dir, "ports.scf example", null, MainProgramTests.OneHour());
			Assert.Equal(0, code);
			foreach (string f in new[] { "tf.txt", "ti.txt", "tl.txt" })
				Assert.Contains("#& dctVec 1  BROKENLINE", File.ReadAllText(Path.Combine(dir, f)));
			Assert.Equal(new[] { "2000 0 0 10", "2000 600 0 11" }, Driver.Data(dir, "tf.txt")[..2]);
			Assert.Equal(new[] { "2000 0 0 20", "2000 600 0 22" }, Driver.Data(dir, "ti.txt")[..2]);
			Assert.Equal(new[] { "2000 0 0 10", "2000 600 0 11" }, Driver.Data(dir, "tl.txt")[..2]);
			Assert.Equal("2000 3600 0 9.246980798948869", Driver.Data(dir, "q.txt")[6]);
		}

		static (int, string) RunWithOptionLines(string dir, string lines, params string[] dialog)
		{
			string rain = Path.Combine(dir, "rain.txt");
			// The lines go before the data, where the port reads its options.
			File.WriteAllText(rain, lines + File.ReadAllText(rain));
			return Driver.Run("OhymosNet", dir, "ports.scf example", null, dialog);
		}

		[Fact]
		public void OptionLinesSetConnectionTypeAndFactorAndRejectUnknownNames()
		{
			string dir = Driver.NewFolder();
			string rainl = Path.Combine(dir, "rainl.txt");
			File.WriteAllText(rainl, "#& multiply 1.5\n" + File.ReadAllText(rainl));
			// The option name is matched regardless of case. The expected values are 11 × 10 = 110
			// for tf and, for the long series, 16 where 11 × 1.5 = 16.5.
			RunWithOptionLines(dir, "#& dctvec 1 1\n#& multiply 10\n", MainProgramTests.OneHour());
			Assert.Contains("#& dctVec 1  STEP", File.ReadAllText(Path.Combine(dir, "tf.txt")));
			Assert.Equal("2000 600 0 110", Driver.Data(dir, "tf.txt")[1]);
			Assert.Equal("2000 600 0 16", Driver.Data(dir, "tl.txt")[1]);

			// The dialog stops at "Hit return key", the prompt shown after the unknown option is
			// reported.
			var (code, output) = RunWithOptionLines(Driver.NewFolder(), "#& colour red\n", "Return", "", ">", "1", "Hit return key", "");
			Assert.Contains("Unrecognized option: colour", output);
		}
	}
}
