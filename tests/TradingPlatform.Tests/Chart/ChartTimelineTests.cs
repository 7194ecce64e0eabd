using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class ChartTimelineTests
    {
        /// <summary>The series settings of a chart that shows no empty bars.</summary>
        private sealed class NoEmptyBars : ChartCashItemSeriesSettings
        {
            public NoEmptyBars() : base(null)
            {
            }

            public override bool ShowEmptyBars => false;
        }

        /// <summary>
        /// A minute chart's series over a long history (more than 10000 bars, where a new bar is added to the
        /// timeline on its own) takes a live bar that comes after a two-hour pause: the bar's time stands at
        /// its place, the one after the last, and the pause's time at the last bar before it.
        /// </summary>
        [Fact]
        public void ALiveBarAfterAPauseStandsAtItsPlace()
        {
            const int bars = 10001;
            var start = new DateTime(2026, 11, 20, 0, 0, 0, DateTimeKind.Utc);
            DateTime live = start.AddMinutes(bars - 1).AddHours(2);
            string At(DateTime time) => time.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, new[] { $"# symbol=TIMELINE tick=0.25 account=TimelineDemo balance=100000 replay={At(live)}" }
                .Concat(Enumerable.Range(0, bars).Select(i => $"{At(start.AddMinutes(i))},buy,100.00,1"))
                .Concat(new[] { $"{At(live)},buy,101.00,1" }));
            Connection connection = Core.Instance.Connections.Connect(feed);
            var cashItem = new CashItem();
            ChartCashItemSeries series = null;
            try
            {
                Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "TIMELINE");
                cashItem.Reload(new HistoryRequestParameters { Symbol = symbol, FromTime = start, Period = Period.MIN1 });
                series = new ChartCashItemSeries(null, cashItem, start, live.AddDays(1), new NoEmptyBars(), ChartHistoryRangeMode.Last);

                Core.Instance.Connections.StartReplays();
                NativeControlStub.WaitFor(() => series.Count == bars + 1, 10);

                Assert.Equal(bars, series.FindBlockBinary(live.Ticks));
                Assert.Equal(bars - 1, series.FindBlockBinary(live.AddHours(-1).Ticks));
            }
            finally
            {
                series?.Dispose();
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }
    }
}
