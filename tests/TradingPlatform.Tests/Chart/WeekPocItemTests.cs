using System;
using System.IO;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class WeekPocItemTests
    {
        private static readonly string[] Feed =
        {
            "# symbol=POCTEST tick=0.25 account=PocDemo balance=100000",
            "2026-12-07T14:30:00Z,buy,100.00,5",
            "2026-12-07T14:31:00Z,sell,100.25,12",
            "2026-12-07T14:32:00Z,buy,100.25,3",
            "2026-12-07T14:33:00Z,buy,100.50,9",
            "2026-12-08T14:30:00Z,buy,101.00,50"
        };

        /// <summary>
        /// A week POC item of the chart finds the point of control of its day: the price with the
        /// most traded volume among the symbol's trades in the range; trades outside it don't count.
        /// </summary>
        [Fact]
        public void PocIsThePriceWithTheMostVolumeInTheDay()
        {
            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, Feed);
            var connection = Core.Instance.Connections.Connect(feed);
            var item = new WeekPOCLineDataCacheToolItem("Mon", "Monday", "Mon");
            try
            {
                var symbol = Core.Instance.Symbols.First(s => s.Name == "POCTEST");
                var day = new DateTime(2026, 12, 7, 0, 0, 0, DateTimeKind.Utc);

                item.ReloadData(symbol, day, day.AddDays(1), VolumeAnalysisField.Volume, symbol.FindSessionsContainer(), false);
                NativeControlStub.WaitFor(() => item.LoadingTaskFinished, 10);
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

        /// <summary>
        /// The POC line over a day stands at the day's POC, as its week POC item finds it, and its second
        /// line at the price with the most volume after it.
        /// </summary>
        [Fact]
        public void PocLineMarksThePocAndTheNextBestLevel()
        {
            Resources.Initialize();
            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, Feed);
            var connection = Core.Instance.Connections.Connect(feed);
            var day = new DateTime(2026, 12, 7, 0, 0, 0, DateTimeKind.Utc);
            var symbol = Core.Instance.Symbols.First(s => s.Name == "POCTEST");
            var tool = new POCLineDataCacheTool { Symbol = symbol, Range = new DateTimeRange(day, day.AddDays(1)) };
            try
            {
                tool.ReloadData(symbol.FindSessionsContainer(), false, false, null);
                NativeControlStub.WaitFor(() => !tool.LoadingTaskInProcess, 10);
                tool.TickAsync();

                Assert.Equal((100.25, 15d), (tool.POCPrice, tool.POCValue));
                Assert.Equal((100.50, 9d), (tool.POC2Price, tool.POC2Value));
            }
            finally
            {
                tool.Dispose();
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }
    }
}
