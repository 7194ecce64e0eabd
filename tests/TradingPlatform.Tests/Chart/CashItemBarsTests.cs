using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class CashItemBarsTests
    {
        /// <summary>
        /// The chart's cash item loads the history a chart asks for: minute bars of the symbol
        /// whose open, high, low and close are the first, highest, lowest and last trade price of
        /// their minute.
        /// </summary>
        [Fact]
        public void CashItemLoadsTheSymbolsMinuteBars()
        {
            // Trades of the last hours, as a chart's default range would ask for.
            var minute = DateTime.UtcNow.AddHours(-2);
            minute = new DateTime(minute.Year, minute.Month, minute.Day, minute.Hour, minute.Minute, 0, DateTimeKind.Utc);
            string At(int seconds) => minute.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, new[]
            {
                "# symbol=BARSTEST tick=0.5 account=BarsDemo balance=100000",
                $"{At(0)},buy,100.0,5",
                $"{At(20)},buy,102.0,1",
                $"{At(40)},sell,99.0,2",
                $"{At(50)},buy,101.0,3",
                $"{At(70)},buy,103.5,4",
            });
            var connection = Core.Instance.Connections.Connect(feed);
            var cashItem = new CashItem();
            try
            {
                cashItem.Reload(new HistoryRequestParameters
                {
                    Symbol = Core.Instance.Symbols.First(s => s.Name == "BARSTEST"),
                    Aggregation = new HistoryAggregationTime(Period.MIN1),
                    HistoryType = HistoryType.Last,
                    FromTime = DateTime.UtcNow.AddDays(-3),
                });

                Assert.Equal(2, cashItem.historicalData.Count);
                Assert.Equal(minute, cashItem[0].TimeLeft);
                Assert.Equal(100.0, cashItem[0, PriceType.Open]);
                Assert.Equal(102.0, cashItem[0, PriceType.High]);
                Assert.Equal(99.0, cashItem[0, PriceType.Low]);
                Assert.Equal(101.0, cashItem[0, PriceType.Close]);
                Assert.Equal(103.5, cashItem[1, PriceType.Close]);
            }
            finally
            {
                cashItem.historicalData?.Dispose();
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }
    }
}
