/*
 * Runs OhymosNet2, which asks for its options, the structure file and the base name at ">" prompts
 * instead of taking them as arguments. The tests check a full run of the example, the -w path and
 * a listing.
 */
using Xunit;

namespace OhymosNet.Tests
{
	public class Main2Tests
	{
		[Fact]
		public void AsksForTheFileNamesThenRunsTheExample()
		{
			string dir = Driver.NewFolder();
			var (code, output) = Driver.Run("OhymosNet2", dir, "", null,
				MainProgramTests.OneHour(">", "example.scf", ">", "example"));
			Assert.Equal(0, code);
			Assert.Equal("2000 3600 0 9.246980798948869", Driver.Data(dir, "q.txt")[6]);
			Assert.Equal("2000 3600 0 15940.496500946003", Driver.Data(dir, "s.txt")[6]);
		}

		[Fact]
		public void AfterTheWOptionTheStructureFileIsAskedFor()
		{
			// The model is built from example.scf; reading the missing parameter file then fails.
			var (code, output) = Driver.Run("OhymosNet2", Driver.NewFolder(), "", null,
				">", "-w", ">", "example.scf", ">", "missing", "Return", "");
			Assert.Contains("readParameterFile", output);
		}

		[Fact]
		public void ListingOptionListsClassesAndEndsAfterEnter()
		{
			// After listing, the program waits for Enter before it ends.
			var (code, output) = Driver.Run("OhymosNet2", Driver.NewFolder(), "", null, ">", "-e", "Enter", "");
			Assert.Equal(0, code);
			Assert.Contains("SimpleDam", output);
			Assert.Contains("PowerLawKinematicWave ", output);
		}
	}
}
