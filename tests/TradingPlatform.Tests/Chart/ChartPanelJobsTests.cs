using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.Price_scale;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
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
                OpeningApplication.Install();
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

        /// <summary>
        /// A cluster cell shows its level's number under the cluster's own data source (the volume), which
        /// the formatter knows under the name the field pickers give it.
        /// </summary>
        [Fact]
        public void AClusterCellShowsItsLevelsVolume()
        {
            using (var feed = new FeedChart())
            {
                ClusterChartRenderer cluster = feed.Chart.VolumeAnalysisRenderersSet.ClusterChartRenderer;

                Assert.Equal("7", VolumeAnalysisUtils.GetValueString(7, cluster.DataSource1, feed.Chart.Model.Symbol));
            }
        }

        /// <summary>
        /// A cluster shown and hidden again while its volumes are still being worked out (the history's
        /// lock held, so the work waits), then shown again, gets its volumes: it stops loading.
        /// </summary>
        [Fact]
        public void AClusterHiddenWhileLoadingAndShownAgainGetsItsVolumes()
        {
            using (var feed = new FeedChart())
            {
                VolumeAnalysisRenderersSet set = feed.Chart.VolumeAnalysisRenderersSet;
                HistoricalData data = feed.Chart.MainCashItemSeries.CashItem.historicalData;
                object history = typeof(HistoricalData).GetProperty("SyncRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(data);
                lock (history)
                {
                    set.ClusterVisible = true;
                    set.ClusterVisible = false;
                }

                set.ClusterVisible = true;

                Assert.True(NativeControlStub.WaitFor(() => !set.ClusterIsLoading, 10));
            }
        }

        /// <summary>
        /// The chart's settings applied as they are (Panel Settings' Apply) leave its VWAP hidden: another
        /// renderer's "Visible" in the chart's list does not switch it on.
        /// </summary>
        [Fact]
        public void ApplyingTheChartsSettingsLeavesItsVwapHidden()
        {
            using (var feed = new FeedChart())
            {
                feed.Chart.Settings = feed.Chart.Settings;

                Assert.False(feed.Chart.VolumeAnalysisRenderersSet.VwapRenderer1.Visible);
            }
        }

        /// <summary>
        /// The chart's settings are applied without waiting for a busy feed (its lock held, as by the replay or
        /// another history's load): the volume analysis they restart reads the feed's trades on its own worker.
        /// </summary>
        [Fact]
        public void ApplyingTheChartsSettingsDoesNotWaitForABusyFeed()
        {
            using (var feed = new FeedChart())
            using (var held = new ManualResetEventSlim())
            using (var release = new ManualResetEventSlim())
            {
                object feedLock = typeof(Symbol).GetField("FeedLock", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(feed.Chart.Model.Symbol);
                var busy = new Thread(() =>
                {
                    lock (feedLock)
                    {
                        held.Set();
                        release.Wait(TimeSpan.FromSeconds(10));
                    }
                });
                busy.Start();
                held.Wait();
                var applying = Stopwatch.StartNew();

                feed.Chart.Settings = feed.Chart.Settings;

                applying.Stop();
                release.Set();
                busy.Join();
                Assert.True(applying.Elapsed < TimeSpan.FromSeconds(5), $"the settings took {applying.Elapsed} to apply");
            }
        }

        /// <summary>
        /// A template saved from a chart's settings and read back from its file gives the chart its period
        /// (and its volume analysis colouring levels) again.
        /// </summary>
        [Fact]
        public void AChartTemplateReadBackFromItsFileGivesTheChartItsPeriod()
        {
            using (var feed = new FeedChart())
            {
                PanelTemplates.Save("ChartTemplateTestPanel", "minute", new List<SettingItem> { new SettingItemGroup("Settings", feed.Chart.Settings) });
                feed.Chart.Model.Aggregation = new HistoryAggregationTime(Period.MIN15);

                feed.Chart.Settings = (IList<SettingItem>)PanelTemplates.Settings("ChartTemplateTestPanel", "minute").Single().Value;

                Assert.Equal(Period.MIN1, feed.Chart.Model.Aggregation.Period);
                File.Delete(Path.Combine(FilesHelper.PathTemplatesFolder, "ChartTemplateTestPanel.xml"));
            }
        }

        /// <summary>
        /// A double click on the collapse button of a window under the chart collapses the window.
        /// </summary>
        [Fact]
        public void ADoubleClickOnAWindowsCollapseButtonCollapsesIt()
        {
            using (var feed = new FeedChart())
            {
                ChartWindow window = feed.Chart.AddWindow();
                feed.Chart.OnResize();
                feed.Frame().Dispose();
                window.GetWindowHeaderRectangle(out _, out Rectangle button, out _);

                feed.Native.Click(new Point(button.X + button.Width / 2, button.Y + button.Height / 2), clicks: 2);

                Assert.True(window.Collapsed);
            }
        }

        /// <summary>
        /// An overlay whose last bar falls in a minute the chart has no bar for (the chart's symbol had no trade
        /// then) is still shown: its bars are lined up with the chart's.
        /// </summary>
        [Fact]
        public void AnOverlayEndingInAMinuteTheChartHasNoBarForIsShown()
        {
            var from = DateTime.UtcNow.AddHours(-2);
            from = new DateTime(from.Year, from.Month, from.Day, from.Hour, from.Minute, 0, DateTimeKind.Utc);
            using (var feed = new FeedChart(from, skippedMinute: 5))
            {
                string file = Path.GetTempFileName();
                File.WriteAllLines(file, new[] { "# symbol=OVERLAYFEED tick=0.25 account=OverlayDemo balance=100000" }
                    .Concat(Enumerable.Range(0, 6).Select(i => $"{from.AddMinutes(i):yyyy-MM-ddTHH:mm:ssZ},buy,100.00,1")));
                var connection = Core.Instance.Connections.Connect(file);
                try
                {
                    var overlay = new ChartOverlay(feed.Chart) { Symbol = Core.Instance.Symbols.First(s => s.Name == "OVERLAYFEED") };

                    overlay.Reload(false, CancellationToken.None);

                    Assert.True(NativeControlStub.WaitFor(() => overlay.MainPriceRenderer.Series is ChartOverlaySeries, 10));
                }
                finally
                {
                    Core.Instance.Connections.RemoveConnection(connection);
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// An overlay's settings screen, opened from the overlay's menu, applies its settings to that overlay: the
        /// command that opened it has ended by then.
        /// </summary>
        [Fact]
        public void AnOverlaysSettingsScreenAppliesToItsOverlay()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var overlay = new ChartOverlay(feed.Chart) { Symbol = feed.Chart.Model.Symbol };
                feed.Chart.CommandProcessor.ExecuteCommand(new ShowOverlaySettingsChartCommand(overlay));
                Action applied = application.Opened.Single().Parameters.Values.OfType<Action>().Single();

                applied();

                Assert.Contains(overlay, feed.Chart.Overlays);
            }
        }

        /// <summary>
        /// The View menu's day high/low item is checked while the lines show, Ctrl+Z hides them again and
        /// Ctrl+Y shows them; the chart's settings applied as they are (a duplicate, a template) keep them and
        /// the previous close line shown.
        /// </summary>
        [Fact]
        public void TheDayHighLowItemIsCheckedUndoneAndKeptBySettings()
        {
            using (var feed = new FeedChart())
            {
                ChartDayHighLowRenderer renderer = feed.Chart.DayHighLowRenderer;
                feed.Chart.CommandProcessor.ExecuteCommand(new ShowPreviousCloseLineChartCommand(feed.Chart));
                feed.Chart.CommandProcessor.ExecuteCommand(new ShowDayHighLowChartCommand(feed.Chart));
                Assert.True(renderer.Visible);
                NativeMenuItem item = new ShowDayHighLowChartCommand(feed.Chart).ToNativeMenuItem(feed.Chart.CommandProcessor);
                Assert.True(item.IsCheckable && item.Checked);

                feed.Chart.CommandProcessor.Undo();
                Assert.False(renderer.Visible);
                feed.Chart.CommandProcessor.Redo();
                Assert.True(renderer.Visible);

                feed.Chart.Settings = feed.Chart.Settings;
                Assert.True(renderer.Visible && renderer.PrevCloseVisible);
            }
        }

        /// <summary>
        /// The price scale menu's Fit drawings item switches whether the drawings count in the auto scale (the
        /// orders' switch stays), is checked while they do, and Ctrl+Z takes the switch back.
        /// </summary>
        [Fact]
        public void TheFitDrawingsItemIsCheckedAndUndone()
        {
            using (var feed = new FeedChart())
            {
                ChartToolRenderer tools = feed.Chart.ToolsRenderer;
                bool before = tools.UseInAutoScale, orders = feed.Chart.EvnorixChartTradingToolsRenderer.UseInAutoScale;
                feed.Chart.CommandProcessor.ExecuteCommand(new FitDrawingsChartCommand(feed.Chart.MainWindow));
                Assert.Equal(new[] { !before, orders }, new[] { tools.UseInAutoScale, feed.Chart.EvnorixChartTradingToolsRenderer.UseInAutoScale });
                NativeMenuItem item = new FitDrawingsChartCommand(feed.Chart.MainWindow).ToNativeMenuItem(feed.Chart.CommandProcessor);
                Assert.True(item.IsCheckable);
                Assert.Equal(!before, item.Checked);

                feed.Chart.CommandProcessor.Undo();

                Assert.Equal(before, tools.UseInAutoScale);
            }
        }

        /// <summary>
        /// The bars' high-low wick colours edited in the chart's style settings and handed back with the rest of
        /// the list are taken: the bid/ask line colours beside them, the same pens as they were, do not undo them.
        /// </summary>
        [Fact]
        public void EditedWickColoursAreKeptBesideTheBidAskColours()
        {
            using (var feed = new FeedChart())
            {
                ChartMainPriceRenderer renderer = feed.Chart.mainPriceRenderer;
                IList<SettingItem> settings = renderer.Settings;
                SettingItem wicks = ((IList<SettingItem>)settings.Single().Value).Single(i => i.Name == Str.wick_High_LowColorSettingItem);
                wicks.Value = new PairColor(Color.Gold, Color.Purple, "", "");

                renderer.Settings = settings;

                Assert.Equal(new[] { Color.Gold.ToArgb(), Color.Purple.ToArgb() }, new[] { renderer.wickUpBorderColorPen.Color.ToArgb(), renderer.wickDownBorderColorPen.Color.ToArgb() });
            }
        }
    }
}
