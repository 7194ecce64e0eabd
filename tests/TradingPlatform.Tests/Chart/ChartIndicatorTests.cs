using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class ChartIndicatorTests
    {
        /// <summary>
        /// An indicator on the chart is drawn in the chart's frames: unlicensed, its notice shows there.
        /// </summary>
        [Fact]
        public void AnIndicatorOnTheChartDrawsItsNoticeInTheChartsFrame()
        {
            using (var feed = new FeedChart())
            {
                OpeningApplication.Install();
                Assert.Equal(0, NoticePixels(feed));

                feed.Chart.AddIndicator(Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name));

                NativeControlStub.WaitFor(() => NoticePixels(feed) > 0, 10);
                Assert.NotEqual(0, NoticePixels(feed));
            }
        }

        /// <summary>
        /// Without a licence rule a chart window takes two indicators: a third is refused.
        /// </summary>
        [Fact]
        public void WithoutLicenceRuleAThirdIndicatorIsRefused()
        {
            using (var feed = new FeedChart())
            {
                OpeningApplication.Install();
                var chart = feed.Chart;
                IndicatorInfo info = Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name);
                Assert.NotNull(chart.AddIndicator(info));
                Assert.NotNull(chart.AddIndicator(info));

                Assert.Null(chart.AddIndicator(info));
                Assert.Equal(2, chart.MainWindow.IndicatorStorageRenderer.Indicators.Count);
            }
        }

        /// <summary>The notice's OrangeRed pixels in a frame of the chart.</summary>
        private static int NoticePixels(FeedChart feed)
        {
            using (var bitmap = feed.Frame())
            {
                int count = 0;
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        if (bitmap.GetPixel(x, y).ToArgb() == Color.OrangeRed.ToArgb())
                            count++;
                return count;
            }
        }
    }
}
