using System.Collections.Generic;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.Start;
using TradingPlatform.Tests.Chart;
using TradingPlatform.Tests.Ladder;
using Xunit;
using static TradingPlatform.Tests.Ladder.LadderClickOrderTests;

namespace TradingPlatform.Tests.Views
{
    public class SettingsScreenTests
    {
        /// <summary>
        /// The chart panel's settings screen, where the chart's settings stand in one group with the
        /// VWAP's that wait for Apply: a VWAP's reset period typed there waits, the right margin typed
        /// next is the chart's at once and does not take the period with it, and Apply gives it.
        /// </summary>
        [Fact]
        public void APlainSettingTakesEffectAtOnceAndAVwapSettingOnApply()
        {
            using (var feed = new FeedChart())
            {
                VwapRendererSettings vwap = feed.Chart.VolumeAnalysisRenderersSet.VwapRenderer1.VwapSettings;
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(feed.Panel)), page);
                try
                {
                    page.Edit(page.Elements.SkipWhile(e => e.Text != "Reset").First(e => e.Kind == ElementKind.Edit).Id, "3");
                    page.Edit(page.Elements.SkipWhile(e => e.Text != "RightMargin").First(e => e.Kind == ElementKind.Edit).Id, "25");
                    object margin = feed.Chart.Settings.First(s => s.Name == Str.ChartRightMargin).Value;
                    int waiting = vwap.PeriodValue;
                    page.Click("settings_apply");

                    Assert.Equal(25, margin);
                    Assert.Equal(1, waiting);
                    Assert.Equal(3, vwap.PeriodValue);
                }
                finally
                {
                    screen.Window.Close();
                }
            }
        }

        /// <summary>
        /// The ladder panel's settings screen hides its "Tick size" while "Show custom tick size" is off, and
        /// shows it once that is ticked: the screen runs the settings' relations.
        /// </summary>
        [Fact]
        public void TheLaddersTickSizeShowsOnceItsCustomTickSizeIsTicked()
        {
            LadderClickOrderTests.WithLadder((_, __, symbol, ___, ____) =>
            {
                OpeningApplication.Install(new SettingsStore(symbol));
                Plugin ladder = NativeWindowStub.Open(Plugin.LADDER_VIEW);
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(ladder)), page);
                try
                {
                    bool TickSizeShown() => page.Elements.First(e => e.Text == "Tick size").Visible;
                    bool shown = TickSizeShown();

                    page.Check(page.Elements.SkipWhile(e => e.Text != "Show custom tick size").First(e => e.Kind == ElementKind.Check).Id, true);

                    Assert.False(shown);
                    Assert.True(TickSizeShown());
                }
                finally
                {
                    screen.Window.Close();
                    ladder.Window.Close();
                }
            });
        }

        /// <summary>
        /// The chart panel's settings screen lists each volume analysis renderer's "Visible" flat, after
        /// the drawings' own of that name, which it does not show: ticking and unticking the first
        /// switch after the renderers' group leaves the drawings shown. Nor does it show the drawings'
        /// own group (Invisible), whose edits the chart would take as new drawings.
        /// </summary>
        [Fact]
        public void AFlatVolumeAnalysisSwitchOnTheChartLeavesTheDrawingsShown()
        {
            using (var feed = new FeedChart())
            {
                DrawingToolsTests.Draw(feed, DrawingType.Line);
                var page = new PageModel();
                using (new SettingsView(page, new PanelSettingsPlugin(feed.Panel)))
                {
                    string show = page.Elements.SkipWhile(e => e.Text != "VolumeAnalysisMaximumMinimum").Where(e => e.Kind == ElementKind.Check).ElementAt(1).Id;
                    page.Check(show, true);
                    page.Check(show, false);

                    Assert.True(feed.Chart.ToolsRenderer.Visible);
                    Assert.DoesNotContain(page.Elements, e => e.Text == "Drawings");
                }
            }
        }

        /// <summary>
        /// A chart panel with one indicator keeps one after a change, Apply and OK on its settings
        /// screen: the chart adds the indicators of its hidden group on top of its own. Its third VWAP
        /// keeps its own period: the chart hands the five VWAPs' settings, listed flat under one name
        /// each, to every VWAP, which reads the first.
        /// </summary>
        [Fact]
        public void AChangeApplyAndOkLeaveTheChartOneIndicatorAndItsVwaps()
        {
            using (var feed = new FeedChart())
            {
                VwapRendererSettings vwap = feed.Chart.VolumeAnalysisRenderersSet.VwapRenderer3.VwapSettings;
                var period = vwap.BasePeriod;
                feed.Chart.AddIndicator(Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name));
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(feed.Panel)), page);
                try
                {
                    page.Edit(page.Elements.SkipWhile(e => e.Text != "RightMargin").First(e => e.Kind == ElementKind.Edit).Id, "25");
                    page.Click("settings_apply");
                    page.Click("settings_ok");
                }
                finally
                {
                    screen.Window?.Close();
                }

                Assert.Single(feed.Chart.MainWindow.IndicatorStorageRenderer.Indicators);
                Assert.Equal(period, vwap.BasePeriod);
            }
        }

        /// <summary>
        /// A number that is no number shows as a mistake, and the box has its old value back when it
        /// loses the focus.
        /// </summary>
        [Fact]
        public void ABadNumberShowsAsAMistakeUntilTheBoxLosesTheFocus()
        {
            using (var feed = new FeedChart())
            {
                var page = new PageModel();
                using (new SettingsView(page, feed.Chart))
                {
                    string field = page.Elements.SkipWhile(e => e.Text != "RightMargin").First(e => e.Kind == ElementKind.Edit).Id;
                    string old = page.Elements.Single(e => e.Id == field).Value;

                    page.Edit(field, "abc");
                    bool shown = page.Elements.Single(e => e.Id == field).Error;
                    page.Blur(field);

                    Assert.True(shown);
                    Assert.Equal(old, page.Elements.Single(e => e.Id == field).Value);
                    Assert.False(page.Elements.Single(e => e.Id == field).Error);
                }
            }
        }

        /// <summary>
        /// The time and sales panel's colour field opens the colour picker: a text that is no colour shows
        /// as a mistake there, and the box has the field's colour back when it loses the focus.
        /// </summary>
        [Fact]
        public void ABadColourGivesWayToTheFieldsColourWhenThePickersBoxLosesTheFocus()
        {
            using (new FeedChart())
            {
                var application = OpeningApplication.Install();
                Program.LoadTheme();
                var panel = NativeWindowStub.Open(Plugin.TIMES_SALES);
                var page = new PageModel();
                using (new SettingsView(page, new PanelSettingsPlugin(panel)))
                {
                    page.Click(page.Elements.SkipWhile(e => e.Text != "Color").Last(e => e.Kind == ElementKind.Button).Id);
                    PluginParameters parameters = application.Opened.Single().Parameters;
                    // Without a display no screen keeps the picker on it: it opens without a position.
                    parameters.Remove(parameters.Single(p => p.Value is System.Drawing.Point).Key);
                    var picker = new PageModel();
                    Plugin plugin = NativeWindowStub.Open(application.Opened.Single().Name, parameters, picker);
                    string box = picker.Elements.Single(e => e.Kind == ElementKind.Edit).Id;
                    string old = picker.Elements.Single(e => e.Id == box).Value;

                    picker.Edit(box, "blurple");
                    bool shown = picker.Elements.Single(e => e.Id == box).Error;
                    picker.Blur(box);

                    Assert.True(shown);
                    Assert.Equal(old, picker.Elements.Single(e => e.Id == box).Value);
                    Assert.False(picker.Elements.Single(e => e.Id == box).Error);
                    plugin.Window.Close();
                }
                panel.Window.Close();
            }
        }

        /// <summary>
        /// The market depth panel's settings screen shows its depth's settings: a font size typed
        /// there is the depth's at once.
        /// </summary>
        [Fact]
        public void AMarketDepthFontTypedOnItsPanelSettingsIsTheDepthsAtOnce()
        {
            using (new FeedChart())
            {
                Plugin panel = NativeWindowStub.Open(Plugin.MARKET_DEPTH);
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(panel)), page);
                try
                {
                    page.Edit(page.Elements.SkipWhile(e => e.Text != "General settings").First(e => e.Kind == ElementKind.Edit).Id, "16");
                    var depth = Field(panel, typeof(MarketDepthPanel), "depth");

                    Assert.Equal(16, ((ScalperGeneralSettings)Field(depth, typeof(ScalperControlBase), "GeneralSettings")).MainTextFont.Size);
                }
                finally
                {
                    screen.Window.Close();
                    panel.Window.Close();
                }
            }
        }

        /// <summary>
        /// The market depth panel's settings screen shows its general settings' text and back colours
        /// as two colour fields: a back colour picked there is the depth's at once.
        /// </summary>
        [Fact]
        public void AMarketDepthBackColourPickedOnItsPanelSettingsIsTheDepthsAtOnce()
        {
            using (new FeedChart())
            {
                var application = OpeningApplication.Install();
                Plugin panel = NativeWindowStub.Open(Plugin.MARKET_DEPTH);
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(panel)), page);
                try
                {
                    // The general settings' pair: the text colour's clear and picker buttons, then the back colour's.
                    page.Click(page.Elements.SkipWhile(e => e.Template != "SettingItemPairColorTemplate").Where(e => e.Kind == ElementKind.Button).ElementAt(3).Id);
                    PluginParameters parameters = application.Opened.Single().Parameters;
                    // Without a display the picker opens without a position.
                    parameters.Remove(parameters.Single(p => p.Value is System.Drawing.Point).Key);
                    var picker = new PageModel();
                    NativeWindowStub.Open(application.Opened.Single().Name, parameters, picker);
                    picker.Edit(picker.Elements.Single(e => e.Kind == ElementKind.Edit).Id, "#FF0000");
                    var depth = Field(panel, typeof(MarketDepthPanel), "depth");

                    Assert.Equal(System.Drawing.Color.Red.ToArgb(), ((ScalperGeneralSettings)Field(depth, typeof(ScalperControlBase), "GeneralSettings")).BackgroundColor.Color.ToArgb());
                }
                finally
                {
                    screen.Window.Close();
                    panel.Window.Close();
                }
            }
        }

        /// <summary>
        /// The volume-analysis settings: a selector's list holds its choices, and the one picked (as
        /// the drop-down list runs it) is the time histogram's field.
        /// </summary>
        [Fact]
        public void AChoicePickedInASelectorsListTakesEffect()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var page = new PageModel();
                VolumeAnalysisRenderersSet analysis = feed.Chart.VolumeAnalysisRenderersSet;
                using (new SettingsView(page, analysis))
                {
                    page.Click(page.Elements.SkipWhile(e => e.Text != "Volume type").First(e => e.Kind == ElementKind.Button).Id);
                    List<ComboItem> items = application.Opened.Single().Parameters.Values.OfType<List<ComboItem>>().Single();

                    items.Single(i => (int)i.Value == (int)VolumeAnalysisField.Delta).Action();

                    Assert.Equal(VolumeAnalysisField.Delta, analysis.TimeHistogramRenderer.HistogramSettings.Field);
                }
            }
        }

        /// <summary>
        /// A drawing's settings screen has no row for the settings that the drawing hides (its id, kind, state,
        /// window, number of points ...).
        /// </summary>
        [Fact]
        public void ADrawingsSettingsScreenShowsNoneOfItsHiddenSettings()
        {
            using (var feed = new FeedChart())
            {
                DrawingToolsTests.Draw(feed, DrawingType.Line);
                var drawing = (DataCacheTool)feed.Chart.Drawings.GetAll(null).Last();
                var hidden = drawing.Settings.Where(s => s.VisibilityMode == VisibilityMode.Hidden).Select(s => s.Text).ToList();
                var page = new PageModel();
                using (new SettingsView(page, drawing))
                    Assert.DoesNotContain(page.Elements, e => hidden.Contains(e.Text));
            }
        }

        /// <summary>
        /// Every volume-analysis setting has its editor: the cluster's line of text is on the page (shown
        /// in the imbalance view).
        /// </summary>
        [Fact]
        public void TheVolumeAnalysisSettingsShowTheirLinesOfText()
        {
            using (var feed = new FeedChart())
            {
                var page = new PageModel();
                using (new SettingsView(page, feed.Chart.VolumeAnalysisRenderersSet))
                    Assert.Contains(page.Elements, e => e.Kind == ElementKind.Label && e.Text == "Settings for Imbalance Cluster from Footprint plugin");
            }
        }

        /// <summary>
        /// The volume analysis screen runs the settings' relations on each change: in the imbalance view
        /// the limit of its zones shows, and hides once its zones are unticked; the histogram background's
        /// delta colours show with their captions in the double and single views (their relation fills
        /// them in itself and answers false) and hide in the imbalance view; and the delta colours that
        /// the delta colouring shows have their captions back.
        /// </summary>
        [Fact]
        public void TheVolumeAnalysisSettingsFollowTheirRelationsOnEachChange()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, feed.Chart.VolumeAnalysisRenderersSet), page);
                try
                {
                    void Pick(string selector, int value)
                    {
                        page.Click(page.Elements.SkipWhile(e => e.Text != selector).First(e => e.Kind == ElementKind.Button).Id);
                        application.Opened.Last().Parameters.Values.OfType<List<ComboItem>>().Single().Single(i => (int)i.Value == value).Action();
                    }
                    bool LimitShown() => page.Elements.First(e => e.Text == "Limit visible Imbalance Zones").Visible;
                    bool HistogramDeltaShows(string text) => page.Elements.Any(e => e.Visible && e.Text == text && e.ParentId == page.Elements.First(p => p.Text == "PositiveColor").ParentId);
                    Pick("ViewTypeText", (int)ClusterChartRendererDataSourceMode.ImbalanceView);
                    Assert.True(LimitShown());
                    page.Check(page.Elements.SkipWhile(e => e.Text != "Show Imbalance Zones").First(e => e.Kind == ElementKind.Check).Id, false);
                    Assert.False(LimitShown());
                    Pick("BackgroundText", (int)ClusterChartRendererBackGround.Histogram);
                    Pick("ViewTypeText", (int)ClusterChartRendererDataSourceMode.Double);
                    Assert.True(HistogramDeltaShows("Positive"));
                    Pick("ViewTypeText", (int)ClusterChartRendererDataSourceMode.Single);
                    Assert.True(HistogramDeltaShows("Positive"));
                    Pick("ViewTypeText", (int)ClusterChartRendererDataSourceMode.ImbalanceView);
                    Assert.False(HistogramDeltaShows("PositiveColor"));
                    Pick("BackgroundText", (int)ClusterChartRendererBackGround.ColoringByDelta);
                    Assert.Contains(page.Elements, e => e.Visible && e.Text == "BuyColorLabel");
                }
                finally
                {
                    screen.Window.Close();
                }
            }
        }

        /// <summary>
        /// The chart panel's settings with a "change symbol" custom hotkey: its editor stands in the
        /// hotkey list's part of the page, and the screen closes without a fault.
        /// </summary>
        [Fact]
        public void TheCustomHotkeysEditorStandsInTheHotkeyListAndTheScreenCloses()
        {
            var panel = new ChartPanel { PluginInfo = new PluginInfo(typeof(ChartPanel)).WithHotkeys() };
            ChartPanel.CustomHotkeys.겅(CustomHotkeysType.ChangeSymbol);
            try
            {
                var page = new PageModel();
                var view = new SettingsView(page, new PanelSettingsPlugin(panel));
                string list = page.Elements.Single(e => e.Text == "HotkeysList").ParentId;
                // The custom hotkeys' editor: its element's id (HotkeysSettingItemViewController.mz) is its own name.
                string customHotkeysEditor = "mz";

                Assert.Equal(list, page.Elements.Single(e => e.Id == customHotkeysEditor).ParentId);
                Assert.Equal(string.Empty, NativeControlStub.Logged(view.Dispose));
            }
            finally
            {
                ChartPanel.CustomHotkeys.Populate(null);
            }
        }
    }
}
