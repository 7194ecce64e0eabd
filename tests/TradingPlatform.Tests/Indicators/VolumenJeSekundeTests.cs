using System.Reflection;
using System.Threading;
using TradingPlatform.BusinessLayer;
using Xunit;

namespace TradingPlatform.Tests.Indicators
{
    public class VolumenJeSekundeTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// The licence stand-in refuses, so OnInit stops at its check. The test goes on behind it: it sets
        /// LizenzOK and the period OnInit takes from the history's aggregation after the check.
        /// </summary>
        private static void BehindLicenceCheck(VolumenJeSekunde.VolumenJeSekunde indicator)
        {
            typeof(VolumenJeSekunde.VolumenJeSekunde).GetField("LizenzOK", Private).SetValue(indicator, true);
            typeof(VolumenJeSekunde.VolumenJeSekunde).GetField("currentPeriod", Private).SetValue(indicator, Period.MIN1);
        }

        [Fact]
        public void ZoneTurnsOnWithBeginEndAndTargetLines()
        {
            var history = new BarsHistory();
            // No sound: the test has no application to send the command to.
            var indicator = new VolumenJeSekunde.VolumenJeSekunde { Hinweiston = false };
            history.AddIndicator(indicator);
            BehindLicenceCheck(indicator);

            // Ten one-minute bars of 60 give an average of 1 per second; with factor 15 the zone needs
            // more than 15 within one second.
            for (int i = 0; i < 10; i++)
                history.Add(100.5, 99.5, 100);
            // The indicator samples the volume once a second (wall clock): the first sample is its base.
            Thread.Sleep(1100);
            history.Add(100.5, 99.5, 100);
            Assert.False(indicator.HighVolZone);
            Assert.Equal(0.0, indicator.GetValue(0, 2));

            // 40 more within the next second beats 15: the zone turns on at the close of 101.
            Thread.Sleep(1100);
            history.Add(101.5, 100.5, 101, 100);
            Assert.True(indicator.HighVolZone);
            Assert.Equal(101.0, indicator.GetValue(0, 0));
            Assert.Equal(101.0, indicator.GetValue(0, 1));
            Assert.Equal(101.0, indicator.GetValue(0, 2));

            // While the zone lasts, a lower close moves the end line and the target, not the begin line.
            history.Add(99.5, 98.5, 99);
            Assert.Equal(101.0, indicator.GetValue(0, 0));
            Assert.Equal(99.0, indicator.GetValue(0, 1));
            Assert.Equal(99.0, indicator.GetValue(0, 2));
        }
    }
}
