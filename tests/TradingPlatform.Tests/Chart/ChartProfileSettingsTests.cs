using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class ChartProfileSettingsTests
    {
        /// <summary>
        /// The chart's left profile, on its volume field, given its settings back with a range's check box
        /// changed in the entry shown for that field: the range is switched over, and the range's entry for
        /// the delta fields, hidden and still holding the old state, does not switch it back.
        /// </summary>
        [Fact]
        public void AProfileRangeTickedInItsSettingsIsSwitched()
        {
            using (var feed = new FeedChart())
            {
                ChartLeftProfileRenderer profile = feed.Chart.VolumeAnalysisRenderersSet.LeftProfileRenderer;
                ChartSideProfileRendererItem range = profile.Items.First();
                bool was = range.IsSelected;
                var settings = profile.Settings;
                ((SettingItemColor)settings.Single(s => s.Name == range.ID + "_color")).Checked = !was;

                profile.Settings = settings;

                Assert.Equal(!was, range.IsSelected);
            }
        }
    }
}
