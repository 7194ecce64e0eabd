using System.Reflection;
using TradingPlatform.BusinessLayer;
using Xunit;

namespace TradingPlatform.Tests.Indicators
{
    public class AtrDistanceTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// The licence stand-in refuses, so OnInit stops at its check. The test goes on behind it: it sets
        /// LizenzOK and does what OnInit does after the check (the ATR of AtrPeriod, SMA, added to it).
        /// </summary>
        private static void BehindLicenceCheck(ATR_Distance.ATR_Distance indicator)
        {
            typeof(ATR_Distance.ATR_Distance).GetField("LizenzOK", Private).SetValue(indicator, true);
            var atr = Core.Instance.Indicators.BuiltIn.ATR(indicator.AtrPeriod, MaMode.SMA, IndicatorCalculationType.AllAvailableData);
            typeof(ATR_Distance.ATR_Distance).GetField("ATRx", Private).SetValue(indicator, atr);
            typeof(Indicator).GetMethod("AddIndicator", Private).Invoke(indicator, new object[] { atr });
        }

        [Fact]
        public void BandsLieAtTheAtrMultiplesAroundTheClose()
        {
            var history = new BarsHistory();
            var indicator = new ATR_Distance.ATR_Distance { AtrPeriod = 3 };
            history.AddIndicator(indicator);
            BehindLicenceCheck(indicator);

            // True ranges 4, 4, 3, 7: the ATR(3) is 11/3 on the third bar and 14/3 on the last.
            history.Add(102, 98, 100);
            history.Add(103, 99, 102);
            history.Add(104, 101, 103);
            history.Add(110, 103, 109);

            double atr = 14.0 / 3;
            Assert.Equal(109 + atr, indicator.GetValue(0, 0), 9);
            Assert.Equal(109 - atr, indicator.GetValue(0, 1), 9);
            Assert.Equal(109 + 2 * atr, indicator.GetValue(0, 2), 9);
            Assert.Equal(109 - 2 * atr, indicator.GetValue(0, 3), 9);
            Assert.Equal(103 + 11.0 / 3, indicator.GetValue(1, 0), 9);
            Assert.Equal(4.67, System.Math.Round(((Indicator)typeof(ATR_Distance.ATR_Distance).GetField("ATRx", Private).GetValue(indicator)).GetValue(), 2));
        }
    }
}
