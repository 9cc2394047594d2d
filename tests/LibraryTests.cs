/*
 * Loads the PowerLawKinematicWaveJ element from the folder named by OHYMOS_LIB. It checks that the
 * library element is listed, that it writes the same series as the built-in class, and that
 * folders and files which cannot be loaded are passed over.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace OhymosNet.Tests
{
	public class LibraryTests
	{
		/// <summary>
		/// One river feeds a second as its upstream input; the second is the built-in class or the
		/// library's, which must write the same series.
		/// </summary>
		static string[] Rivers(string secondClass)
		{
			string dir = Driver.NewFolder();
			// Only the second river's class is swapped; the first stays built in, so the two runs
			// differ only in that class.
			File.WriteAllText(Path.Combine(dir, "rivers.scf"),
				File.ReadAllText(Path.Combine(dir, "rivers.scf")).Replace("river2 0 PowerLawKinematicWave", "river2 0 " + secondClass));
			var (code, output) = Driver.Run("OhymosNet", dir, "rivers.scf rivers", Driver.LibDir, MainProgramTests.OneHour());
			Assert.Equal(0, code);
			return Driver.Data(dir, "q.txt");
		}

		[Fact]
		public void LibraryElementIsListedAndRunsLikeTheBuiltInOne()
		{
			// -e lists the library's element after its own assembly file name, in the same
			// 30-character name column as the built-in elements.
			var (code, output) = Driver.Run("OhymosNet", Driver.Bin, "-e", Driver.LibDir);
			Assert.Contains("PowerLawKinematicWaveJ        : PowerLawKinematicWaveJ.dll", output);
			var q = Rivers("PowerLawKinematicWaveJ");
			Assert.Equal("2000 600 0 15.294435310785742", q[1]);
			Assert.Equal("2000 3600 0 31.047894979156144", q[6]);
			Assert.Equal(Rivers("PowerLawKinematicWave"), q);
		}

		[Fact]
		public void FoldersAndFilesThatCannotBeRegisteredAreSkipped()
		{
			string other = Driver.NewFolder();
			File.WriteAllText(Path.Combine(other, "native.dll"), "not an assembly");
			var (code, output) = Driver.Run("OhymosNet", Driver.Bin, "-e",
				Path.Combine(other, "missing") + ";" + other + ";" + Driver.Bin + ";" + Driver.LibDir);
			Assert.Equal(0, code);
			Assert.Contains("native.dll", output);
			Assert.Contains("PowerLawKinematicWaveJ        : PowerLawKinematicWaveJ.dll", output);
			Assert.Matches(new Regex(@"^SimpleDam +: OhymosNet\.dll$", RegexOptions.Multiline), output);
		}
	}
}
