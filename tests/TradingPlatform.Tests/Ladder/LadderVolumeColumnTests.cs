using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using Xunit;
using static TradingPlatform.Tests.Ladder.LadderClickOrderTests;

namespace TradingPlatform.Tests.Ladder
{
    /// <summary>
    /// The ladder's volume analysis column (겱.VolumeAnalysisScalperColumn): the profile of the symbol's
    /// trades drawn as a bar per price.
    /// </summary>
    public class LadderVolumeColumnTests
    {
        /// <summary>
        /// Before the ladder has a symbol, and on a column made before its model, the column's context
        /// menu is built and a reload asked of it runs without a fault (it has nothing to calculate yet).
        /// </summary>
        [Fact]
        public void MenuAndReloadWorkBeforeTheLadderHasASymbol()
        {
            Resources.Initialize();
            Program.LoadTheme();
            var model = new DOMDataModelBase(null);
            var column = new 겱.VolumeAnalysisScalperColumn(new ScalperGeneralSettings(), model, null);
            Assert.Null(model.Symbol);

            Assert.NotEmpty(column.GetCurrentMenuItems());
            column.TryReload(true);
            column.TickAsync();
            Assert.Null(column.VolumeAnalysisResult);

            var unset = new 겱.VolumeAnalysisScalperColumn(new ScalperGeneralSettings(), null, null);
            unset.TryReload(true);
            unset.TickAsync();
            Assert.NotEmpty(unset.GetCurrentMenuItems());
        }

        /// <summary>
        /// Every price sold more than it bought (4 sold at 99.50; 1 bought and 3 sold at 99.75): the delta
        /// profile's bars are scaled by the largest delta's size, the column's width at 99.50 and half of
        /// it at 99.75; delta split into its bought and sold parts keeps the bar of 99.75 as long, and
        /// inside the column.
        /// </summary>
        [Fact]
        public void DeltaBarsOfNegativeDeltasAreScaledByTheLargestAndSplitWithinTheBar()
        {
            WithDeltaColumn((column, model) =>
            {
                var r = column.Rectangle;
                var rows = Rows(model);
                foreach (var field in new[] { VolumeAnalysisField.DeltaProfile, VolumeAnalysisField.GDelta })
                {
                    column.FieldType = field;
                    using (var bitmap = new Bitmap(r.Right + 10, r.Bottom + 1))
                    {
                        using (var gr = Graphics.FromImage(bitmap))
                            column.Draw(gr);
                        Func<double, int, Color> pixel = (price, x) => bitmap.GetPixel(r.X + x, r.Y + rows.FindIndex(it => it.Price == price) * model.Tick_HeightPixel + 1);
                        Color blank = bitmap.GetPixel(r.Right + 5, r.Y + 1);

                        Assert.NotEqual(blank, pixel(99.50, 76));
                        Assert.NotEqual(blank, pixel(99.75, 36));
                        Assert.Equal(blank, pixel(99.75, 44));
                        Assert.Equal(blank, pixel(99.75, -10));
                    }
                }
            });
        }

        /// <summary>
        /// A volume column (80 pixels wide from x 30, bars from the left) on a ladder of a feed whose
        /// trades are 1 bought and 3 sold at 99.75 and 4 sold at 99.50, its profile calculated.
        /// </summary>
        private static void WithDeltaColumn(Action<겱.VolumeAnalysisScalperColumn, Level2ModelBase> test)
        {
            WithLadder((dom, native, symbol, bidColumn, model) =>
            {
                NativeControlStub.WaitFor(() => Rows(model).Any(it => it.Price == 99.50));
                var column = new 겱.VolumeAnalysisScalperColumn(new ScalperGeneralSettings(), model, null);
                column.OnThemeChanged();
                column.Rectangle = new Rectangle(30, 0, 80, Rows(model).Count * model.Tick_HeightPixel);
                column.TryReload();
                column.TickAsync();
                Assert.True(NativeControlStub.WaitFor(() => column.VolumeAnalysisResult?.PriceLevels.Count == 2));
                test(column, model);
                column.Dispose();
            }, new[]
            {
                "2026-12-07T14:29:00Z,buy,99.75,1",
                "2026-12-07T14:29:10Z,sell,99.75,3",
                "2026-12-07T14:29:20Z,sell,99.50,4",
                "2026-12-07T14:30:01Z,ask,100.00,2",
                "2026-12-07T14:30:01Z,bid,99.75,4"
            });
        }
    }
}
