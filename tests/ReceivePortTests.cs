/*
 * Tests the receive ports' PULSE sum, PULSE value and mean rules. Connect fills a send port with
 * 1, 2, 4, 8 and 16 at 0, 600, 1200, 1800 and 2400 s of 2000, then attaches the receiver, so every
 * query reads those samples through the sender.
 */
using System.Collections;
using Xunit;

namespace OhymosNet.Tests
{
	/// <summary>
	/// The receive ports' PULSE and mean rules, on a send port holding 1, 2, 4, 8, 16 at 0, 600,
	/// 1200, 1800 and 2400 s of 2000, as an element's receive port reads its sender.
	/// </summary>
	public class ReceivePortTests
	{
		static readonly ArrayList Pulse = new ArrayList { DataConnectionType.PULSE };

		static OhTimePoint T(long tsec) => new OhTimePoint(2000, tsec);

		static T Connect<T>(OhSendPort sender, T receiver, int count = 5) where T : OhPort
		{
			// doSwitch is called before the first send; setSender comes after all values are sent.
			sender.doSwitch();
			for (int i = 0; i < count; i++)
				sender.sendByString("2000 " + 600 * i + " 0 " + (1 << i));
			receiver.setSender(sender);
			return receiver;
		}

		[Fact]
		public void PulseSumTakesThePulsesAfterTheStartUpToTheEnd()
		{
			var d = Connect(new OhSendDouble("s", 0), new OhReceiveDouble("r", 0));
			// The sum covers samples after the start up to and including the end: (900, 2400]
			// holds 4 + 8 + 16 = 28, and (600, 2400] also gives 28 because 2 at 600 s is excluded.
			// With count 2, (300, 600] gives 2.
			Assert.Equal(28.0, d.getDataSum(T(900), T(2400), Pulse));
			Assert.Equal(28.0, d.getDataSum(T(600), T(2400), Pulse));
			Assert.Equal(2.0, Connect(new OhSendDouble("s", 0), new OhReceiveDouble("r", 0), 2).getDataSum(T(300), T(600), Pulse));
			Assert.Equal(28.0F, Connect(new OhSendFloat("s", 0), new OhReceiveFloat("r", 0)).getDataSum(T(900), T(2400), Pulse));
			Assert.Equal(28, Connect(new OhSendInt("s", 0), new OhReceiveInt("r", 0)).getDataSum(T(900), T(2400), Pulse));
		}

		[Fact]
		public void PulseAtTheFirstAndLastSampleTimeIsItsValue()
		{
			var d = Connect(new OhSendDouble("s", 0), new OhReceiveDouble("r", 0));
			// At a sample time the pulse is that sample's value; at 900 s, between samples, it is
			// 0.
			Assert.Equal(new[] { 1.0, 16.0, 0.0 }, new[] { d.getData(T(0), Pulse), d.getData(T(2400), Pulse), d.getData(T(900), Pulse) });
			var f = Connect(new OhSendFloat("s", 0), new OhReceiveFloat("r", 0));
			Assert.Equal(new[] { 1.0F, 16.0F }, new[] { f.getData(T(0), Pulse), f.getData(T(2400), Pulse) });
			var i = Connect(new OhSendInt("s", 0), new OhReceiveInt("r", 0));
			Assert.Equal(new[] { 1, 16 }, new[] { i.getData(T(0), Pulse), i.getData(T(2400), Pulse) });
			var l = Connect(new OhSendLong("s", 0), new OhReceiveLong("r", 0));
			Assert.Equal(new[] { 1L, 16L }, new[] { l.getData(T(0), Pulse), l.getData(T(2400), Pulse) });
		}

		[Fact]
		public void MeanOverReversedBoundsEqualsTheMeanOverTheSpan()
		{
			var d = Connect(new OhSendDouble("s", 0), new OhReceiveDouble("r", 0));
			// 2.25 fits straight lines between samples: 0–600 s averages 1.5, 600–1200 s averages
			// 3, and the mean of the two is 2.25, whichever bound is given first.
			Assert.Equal(2.25, d.getMeanData(T(1200), T(0)));
			var f = Connect(new OhSendFloat("s", 0), new OhReceiveFloat("r", 0));
			Assert.Equal(2.25F, f.getMeanData(T(1200), T(0)));
			var i = Connect(new OhSendInt("s", 0), new OhReceiveInt("r", 0));
			// For int and long only symmetry and a positive mean are checked.
			Assert.Equal(i.getMeanData(T(0), T(1200)), i.getMeanData(T(1200), T(0)));
			Assert.True(i.getMeanData(T(0), T(1200)) > 0);
			var l = Connect(new OhSendLong("s", 0), new OhReceiveLong("r", 0));
			Assert.Equal(l.getMeanData(T(0), T(1200)), l.getMeanData(T(1200), T(0)));
		}
	}
}
