/*
 * Checks how the time histogram renderer handles cumulative delta, first through its settings and
 * colorisation manager alone, then drawn on a chart fed from a temporary trade file. The first
 * test reads the manager's private delta colouring levels by reflection to learn the name of their
 * colour item, edits that item and assigns the settings back before asking for brushes. The second
 * test connects a feed of one buy and nine sells and waits for the chart's history. It then
 * compares a frame without the histogram with one that has it, to find the highest changed pixel.
 */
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
            // The levels are a private field; their Id, joined with the background colour suffix,
            // names the setting item that holds the buy and sell pair.
            var deltaLevels = (ClusterCustomColoring)typeof(TimeHistogramRendererColorisationManager)
                .GetField("deltaColoringLevels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            IList<SettingItem> items = settings.Settings;
            items.GetItemByName(deltaLevels.Id + CommonNames.BACKGROUND_COLOR).Value = new PairColor(Color.Yellow, Color.Magenta, "Buy", "Sell");

            // The edited list is assigned back so that the settings take the new pair before any
            // brush is asked for.
            settings.Settings = items;

            // Colours are compared by ToArgb, because Color equality also compares names, and a
            // brush colour built from values never equals the named Color.Yellow.
            Assert.Equal(Color.Yellow.ToArgb(), manager.GetBackBrush(0, 5, 10, 0).Color.ToArgb());
            Assert.Equal(Color.Magenta.ToArgb(), manager.GetBackBrush(0, 3, 10, 1).Color.ToArgb());
        }

        /// <summary>
        /// A time histogram of cumulative delta on a symbol bought once and then sold (its cumulative delta
        /// negative and larger than the one positive value) draws its bars within its height of the window;
        /// only the buy and sell labels of a bar too short for them stand over it.
        /// </summary>
        [Fact]
        public void ANegativeCumulativeDeltaStaysWithinTheHistogramsHeight()
        {
            var minute = DateTime.UtcNow.AddHours(-2);
            // Seconds and below are dropped, so each trade starts a whole minute and the ten
            // minutes end about two hours before now.
            minute = new DateTime(minute.Year, minute.Month, minute.Day, minute.Hour, minute.Minute, 0, DateTimeKind.Utc);
            string file = Path.GetTempFileName();
            // Buy 2, then nine sells of 3: as a running sum the delta goes 2, -1, -4 and so on
            // down to -25, far below its one positive value.
            File.WriteAllLines(file, new[] { "# symbol=HISTSELL tick=0.25 account=HistDemo balance=100000", $"{minute:yyyy-MM-ddTHH:mm:ssZ},buy,200.00,2" }
                .Concat(Enumerable.Range(1, 9).Select(i => $"{minute.AddMinutes(i):yyyy-MM-ddTHH:mm:ssZ},sell,200.00,3")));
            var connection = Core.Instance.Connections.Connect(file);
            try
            {
                using (var feed = new FeedChart())
                {
                    feed.Panel.CurrentSymbol = Core.Instance.Symbols.First(s => s.Name == "HISTSELL");
                    // The test fails if the chart doesn't reach the new symbol with at least one
                    // bar per trade minute within the wait.
                    Assert.True(NativeControlStub.WaitFor(() => feed.Chart.MainCashItemSeries?.CashItem?.historicalData?.Symbol?.Name == "HISTSELL"
                        && feed.Chart.MainCashItemSeries.CashItem.historicalData.Count >= 10, 20));
                    VolumeAnalysisRenderersSet set = feed.Chart.VolumeAnalysisRenderersSet;
                    set.TimeHistogramRenderer.HistogramSettings.Field = VolumeAnalysisField.CumulativeDelta;
                    // This frame is the baseline: any pixel that differs later was drawn by the
                    // histogram.
                    using (Bitmap without = feed.Frame())
                    {
                        set.TimeHistogramVisible = true;
                        Assert.True(NativeControlStub.WaitFor(() => !set.TimeHistogramIsLoading, 20));
                        using (Bitmap with = feed.Frame())
                        {
                            Rectangle window = feed.Chart.MainWindow.ClientRectangle;
                            // Multiplying before dividing keeps integer precision; a height of 400
                            // at 30 percent puts the top 120 pixels above the bottom.
                            int top = window.Bottom - window.Height * set.TimeHistogramRenderer.HistogramSettings.HeightPercent / 100;
                            using (Graphics graphics = Graphics.FromImage(with))
                                top -= 2 * (int)Math.Ceiling(graphics.MeasureString("0", set.TimeHistogramRenderer.HistogramSettings.Font).Height);
                            var drawn = (from x in Enumerable.Range(window.Left, window.Width)
                                         from y in Enumerable.Range(window.Top, window.Height)
                                         where with.GetPixel(x, y) != without.GetPixel(x, y)
                                         select y).ToList();

                            Assert.NotEmpty(drawn);
                            // One pixel of slack allows for antialiased edges at the top.
                            Assert.True(drawn.Min() >= top - 1, $"drawn from y {drawn.Min()}, the histogram's top with its labels is {top}");
                        }
                    }
                }
            }
            finally
            {
                // Runs even when an assert fails, so the connection and the temporary file never
                // outlive the test.
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(file);
            }
        }
    }
}
