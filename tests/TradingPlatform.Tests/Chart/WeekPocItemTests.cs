using System;
using System.IO;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class WeekPocItemTests
    {
        /// <summary>
        /// A week POC item of the chart finds the point of control of its day: the price with the
        /// most traded volume among the symbol's trades in the range; trades outside it don't count.
        /// </summary>
        [Fact]
        public void PocIsThePriceWithTheMostVolumeInTheDay()
        {
            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, new[]
            {
                "# symbol=POCTEST tick=0.25 account=PocDemo balance=100000",
                "2026-12-07T14:30:00Z,buy,100.00,5",
                "2026-12-07T14:31:00Z,sell,100.25,12",
                "2026-12-07T14:32:00Z,buy,100.25,3",
                "2026-12-07T14:33:00Z,buy,100.50,9",
                "2026-12-08T14:30:00Z,buy,101.00,50"
            });
            var connection = Core.Instance.Connections.Connect(feed);
            var item = new WeekPOCLineDataCacheToolItem("Mon", "Monday", "Mon");
            try
            {
                var symbol = Core.Instance.Symbols.First(s => s.Name == "POCTEST");
                var day = new DateTime(2026, 12, 7, 0, 0, 0, DateTimeKind.Utc);

                item.ReloadData(symbol, day, day.AddDays(1), VolumeAnalysisField.Volume, symbol.FindSessionsContainer(), false);
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (!item.LoadingTaskFinished && DateTime.UtcNow < deadline)
                    Thread.Sleep(20);
                item.TickAsync();

                Assert.True(item.LoadingTaskFinished);
                Assert.Equal(100.25, item.POCPrice);
                Assert.Equal(15, item.POCValue);
            }
            finally
            {
                item.Dispose();
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }
    }
}
