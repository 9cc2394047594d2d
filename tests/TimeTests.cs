/*
 * Checks that OhTimePoint.compare orders points within a year and across years, and that equal
 * OhTime values match in both List.Contains and HashSet lookup.
 */
using System.Collections.Generic;
using Xunit;

namespace OhymosNet.Tests
{
	public class TimeTests
	{
		[Fact]
		public void CompareOrdersPointsWithinAndAcrossYears()
		{
			var early = new OhTimePoint(2000, 600);
			Assert.Equal(-1, OhTimePoint.compare(early, new OhTimePoint(2000, 1200), 0));
			Assert.Equal(-1, OhTimePoint.compare(early, new OhTimePoint(2001, 0), 0));
		}

		[Fact]
		public void EqualTimesAreFoundInCollections()
		{
			Assert.Contains(new OhTime(600, 0.25), new List<object> { new OhTime(600, 0.25) });
			// The HashSet lookup passes only if equal times also share a hash code.
			Assert.True(new HashSet<OhTime> { new OhTime(600, 0.25) }.Contains(new OhTime(600, 0.25)));
		}
	}
}
