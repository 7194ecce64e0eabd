using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.Start;
using TradingPlatform.Tests.Chart;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class SettingsScreenTests
    {
        /// <summary>
        /// The chart's settings on the settings screen's page: the right margin typed into its number
        /// field is the chart's right margin at once.
        /// </summary>
        [Fact]
        public void ANumberEditedOnThePageTakesEffectOnTheChart()
        {
            // A new chart panel's chart takes its renderers' colours and brushes as on a layout reset.
            Utils.ResetLayouts = true;
            using (var feed = new FeedChart())
            {
                Utils.ResetLayouts = false;
                var page = new PageModel();
                using (new SettingsView(page, feed.Chart))
                {
                    PageElement field = page.Elements.SkipWhile(e => e.Text != "RightMargin").First(e => e.Kind == ElementKind.Edit);

                    page.Edit(field.Id, "25");

                    Assert.Equal(25, feed.Chart.Settings.First(s => s.Name == Str.ChartRightMargin).Value);
                }
            }
        }
    }
}
