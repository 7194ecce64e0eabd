using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using ClusterCustomColoringImplementation;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class TimeHistogramTests
    {
        /// <summary>
        /// The time histogram on cumulative delta is coloured by the delta colours that its settings show for
        /// it: the buy and sell parts take the colours picked there.
        /// </summary>
        [Fact]
        public void CumulativeDeltaTakesTheDeltaColoursItsSettingsShow()
        {
            var settings = new TimeHistogramRendererSettings { Field = VolumeAnalysisField.CumulativeDelta };
            TimeHistogramRendererColorisationManager manager = settings.ColoringManager;
            var deltaLevels = (ClusterCustomColoring)typeof(TimeHistogramRendererColorisationManager)
                .GetField("deltaColoringLevels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            IList<SettingItem> items = settings.Settings;
            items.GetItemByName(deltaLevels.Id + CommonNames.BACKGROUND_COLOR).Value = new PairColor(Color.Yellow, Color.Magenta, "Buy", "Sell");

            settings.Settings = items;

            Assert.Equal(Color.Yellow.ToArgb(), manager.GetBackBrush(0, 5, 10, 0).Color.ToArgb());
            Assert.Equal(Color.Magenta.ToArgb(), manager.GetBackBrush(0, 3, 10, 1).Color.ToArgb());
        }
    }
}
