/*
 * Checks the class listings chosen by -e, -p, -a and -c. Each option prints one kind of class with
 * the assembly file that holds it, and only one listing runs per call.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace OhymosNet.Tests
{
	public class ListingTests
	{
		static string List(string option)
		{
			var (code, output) = Driver.Run("OhymosNet", Driver.Bin, option, null);
			Assert.Equal(0, code);
			return output;
		}

		[Fact]
		public void ElementListingNamesEachElementWithItsAssemblyFile()
		{
			string output = List("-e");
			// Names are padded to a fixed column: "PowerLawKinematicWave" is 21 characters, so 9
			// spaces bring the colon to column 30.
			Assert.Matches(new Regex(@"^PowerLawKinematicWave {9}: OhymosNet\.dll$", RegexOptions.Multiline), output);
			Assert.Matches(new Regex(@"^SimpleDam +: OhymosNet\.dll$", RegexOptions.Multiline), output);
			Assert.DoesNotContain("OhInputFileDouble", output);
		}

		[Fact]
		public void EachListingShowsItsKindOfClass()
		{
			string ports = List("-p");
			Assert.Contains("OhInputFileDouble", ports);
			Assert.Contains("OhOutputFileDouble", ports);
			Assert.DoesNotContain("SimpleDam", ports);
			Assert.Matches(new Regex(@"^OhElement +: OhymosNet\.dll$", RegexOptions.Multiline), List("-a"));
			string all = List("-c");
			Assert.Contains("OhElement ", all);
			Assert.Contains("SimpleDam ", all);
			Assert.Contains("OhInputFileDouble ", all);
		}

		[Fact]
		public void OnlyTheFirstListingInFixedOrderRuns()
		{
			// Given both -p and -a, only the abstract listing appears, so order is fixed by the
			// program and not by the argument order.
			string output = List("-p -a");
			Assert.Contains("List of abstract classes", output);
			Assert.DoesNotContain("List of port classes", output);
			Assert.DoesNotContain("OhInputFileDouble", output);
		}
	}
}
