using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using Xunit;
using PlatformChart = TradingPlatform.PresentationLayer.Renderers.Chart.Chart;

namespace TradingPlatform.Tests.Chart
{
    public class ChartBarsTests
    {
        /// <summary>
        /// A chart set up as the start's chart panel sets it up (minute bars, the feed's symbol)
        /// loads the symbol's history into its main series: one bar a minute with the minute's
        /// first, highest, lowest and last trade price.
        /// </summary>
        [Fact]
        public void ChartLoadsTheFeedsMinuteBarsIntoItsMainSeries()
        {
            var minute = DateTime.UtcNow.AddHours(-2);
            minute = new DateTime(minute.Year, minute.Month, minute.Day, minute.Hour, minute.Minute, 0, DateTimeKind.Utc);
            string At(int seconds) => minute.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, new[]
            {
                "# symbol=CHARTTEST tick=0.25 account=ChartDemo balance=100000",
                $"{At(0)},buy,200.00,5",
                $"{At(15)},buy,201.50,1",
                $"{At(30)},sell,199.25,2",
                $"{At(45)},buy,200.75,3",
                $"{At(75)},buy,202.00,4",
            });
            var connection = Core.Instance.Connections.Connect(feed);
            Resources.Initialize();
            Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "CHARTTEST");
            var instance = typeof(Application).GetProperty(nameof(Application.Instance));
            object host = instance.GetValue(null);
            // The start's IApplication, without the constructor's window timer (tests have no display).
            instance.SetValue(null, FormatterServices.GetUninitializedObject(typeof(StartApplication)));
            PlatformChart chart = null;
            try
            {
                chart = new PlatformChart(new NativeControlStub(), null, new FormattedValueProvider());
                chart.Model.Aggregation = new HistoryAggregationTime(Period.MIN1);
                chart.Model.Symbol = symbol;
                chart.RefreshChart();

                var wait = Stopwatch.StartNew();
                while ((chart.MainCashItemSeries?.CashItem?.historicalData?.Count ?? 0) < 2 && wait.Elapsed < TimeSpan.FromSeconds(20))
                    Thread.Sleep(50);

                var series = chart.MainCashItemSeries;
                Assert.NotNull(series);
                Assert.Equal(2, series.CashItem.historicalData.Count);
                Assert.Equal(minute, series.CashItem[0].TimeLeft);
                Assert.Equal(200.00, series.CashItem[0, PriceType.Open]);
                Assert.Equal(201.50, series.CashItem[0, PriceType.High]);
                Assert.Equal(199.25, series.CashItem[0, PriceType.Low]);
                Assert.Equal(200.75, series.CashItem[0, PriceType.Close]);
                Assert.Equal(202.00, series.CashItem[1, PriceType.Close]);
            }
            finally
            {
                chart?.Dispose();
                instance.SetValue(null, host);
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }
    }
}
