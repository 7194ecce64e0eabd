using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.Start;
using TradingPlatform.Tests.Chart;
using Xunit;
using PlatformChart = TradingPlatform.PresentationLayer.Renderers.Chart.Chart;

namespace TradingPlatform.Tests.Views
{
    public class CustomHotkeyTests
    {
        /// <summary>
        /// A custom hotkey made on the chart panel's settings screen (its kind picked from the add
        /// button's list, its indicator from the indicator field's lookup, its key pressed after a
        /// click on the hotkey's key): the key pressed in the panel adds the indicator to its chart.
        /// </summary>
        [Fact]
        public void ACustomHotkeySetOnTheSettingsScreenRunsItsActionInThePanel()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var panel = NativeWindowStub.Open(Plugin.CHART);
                IndicatorInfo atrDistance = Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name);
                var page = new PageModel();
                try
                {
                    using (new SettingsView(page, new PanelSettingsPlugin(panel)))
                    {
                        page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.걬겸())).Id);
                        application.Opened.Last().Parameters.Values.OfType<List<ComboItem>>().Single()
                            .Single(i => (CustomHotkeysType)i.Value == CustomHotkeysType.AddIndicator).Action();
                        // The hotkey's indicator field (the last lookup of the page) opens the indicators' list.
                        string field = page.Elements.Last(e => e.Id.EndsWith(_Generated.wdg._valueText)).Id;
                        page.Click(field.Substring(0, field.Length - _Generated.wdg._valueText.Length) + ".Value");
                        application.Opened.Last().Parameters.Values.OfType<Action<IndicatorInfo>>().Single()(atrDistance);
                        // The hotkey's key shows "none" in the element the key goes to.
                        PageElement noKey = page.Elements.Last(e => e.Template != null);
                        page.Click(noKey.ParentId);
                        page.Key(true, (int)Keys.A);
                        page.Key(false, (int)Keys.A);
                    }

                    PanelHotkeys.OnKeyDown(panel, new NativeKeyEventArgs(NativeKey.A, NativeModifierKeys.None));

                    var chart = (PlatformChart)typeof(ChartPanel).GetField("chart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
                    Assert.Equal(atrDistance.Name, chart.MainWindow.IndicatorStorageRenderer.Indicators.Single().Indicator.Name);
                }
                finally
                {
                    ChartPanel.CustomHotkeys.Populate(null);
                    panel.Window.Close();
                }
            }
        }

        /// <summary>
        /// A place-order hotkey made on the chart panel's settings screen (its kind picked from the add
        /// button's list, its order filled in on the order entry its settings button opens, OK, its key
        /// pressed after a click on the hotkey's key): the key pressed in the panel places the order.
        /// </summary>
        [Fact]
        public void APlaceOrderHotkeyPressedInTheChartPlacesItsOrder()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var panel = NativeWindowStub.Open(Plugin.CHART);
                var page = new PageModel();
                var entryPage = new PageModel();
                try
                {
                    using (new SettingsView(page, new PanelSettingsPlugin(panel)))
                    {
                        page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.걬겸())).Id);
                        application.Opened.Last().Parameters.Values.OfType<List<ComboItem>>().Single()
                            .Single(i => (CustomHotkeysType)i.Value == CustomHotkeysType.PlaceCustomOrder).Action();
                        page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.갾걈())).Id);
                        ApplicationCommandOpenPlugin open = application.Opened.Last();
                        NativeWindowStub.Open(open.Name, open.Parameters, entryPage);
                        entryPage.Click(entryPage.Elements.SkipWhile(e => e.Text != "Order type").First(e => e.Kind == ElementKind.Button).Id);
                        application.Opened.Last().Parameters.Values.OfType<List<ComboItem>>().Single().First().Action();
                        entryPage.Edit(entryPage.Elements.SkipWhile(e => e.Text != "Quantity").First(e => e.Kind == ElementKind.Edit).Id, "3");
                        entryPage.Click("settings_ok");
                        PageElement noKey = page.Elements.Last(e => e.Template != null);
                        page.Click(noKey.ParentId);
                        page.Key(true, (int)Keys.A);
                        page.Key(false, (int)Keys.A);
                    }

                    PanelHotkeys.OnKeyDown(panel, new NativeKeyEventArgs(NativeKey.A, NativeModifierKeys.None));

                    Assert.Equal(3, Core.Instance.Orders.Single(o => o.Symbol == feed.Chart.Instrument).TotalQuantity);
                }
                finally
                {
                    ChartPanel.CustomHotkeys.Populate(null);
                    panel.Window.Close();
                }
            }
        }
    }
}
