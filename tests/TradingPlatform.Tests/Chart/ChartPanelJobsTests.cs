using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class ChartPanelJobsTests
    {
        /// <summary>
        /// The chart's history window (its model's range, 3 days back) ends at the feed's clock, not the
        /// machine's: a feed from a month ago shows all its bars.
        /// </summary>
        [Fact]
        public void AChartOnAnOldFeedShowsItsWholeHistory()
        {
            using (var feed = new FeedChart(DateTime.UtcNow.AddDays(-30)))
                Assert.Equal(10, feed.Chart.MainCashItemSeries.CashItem.historicalData.Count);
        }

        /// <summary>
        /// An indicator added to the chart is shown on its aggregation, so its window's plate renderer gets its plate.
        /// </summary>
        [Fact]
        public void AnAddedIndicatorGetsItsPlate()
        {
            using (var feed = new FeedChart())
            {
                IndicatorInfo info = Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name);

                feed.Chart.AddIndicator(info);

                Assert.False(feed.Chart.MainWindow.GetMainThreadRenderer<ChartPlateRenderer>().IsEmpty);
            }
        }

        /// <summary>
        /// The range menu marks the item of the chart's range (3 days at first), and the one picked after it.
        /// </summary>
        [Fact]
        public void TheRangeMenuMarksTheChartsRange()
        {
            using (var feed = new FeedChart())
            {
                var items = feed.Chart.Model.GetAllowedRanges().Select(r => (range: r.Value, item: new SetRangeChartCommand(feed.Chart, r.Key, r.Value))).ToList();
                Assert.Equal(new Period(BasePeriod.Day, 3), items.Single(i => i.item.IsActive).range.Period);
                SetRangeChartCommand hour = items.Single(i => i.range.Period == Period.HOUR1).item;

                hour.Execute();

                Assert.Same(hour, items.Single(i => i.item.IsActive).item);
            }
        }
    }
}
