using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class CustomHotkeyTests
    {
        /// <summary>
        /// A custom hotkey made on a panel's settings screen: the key pressed there after a click on
        /// the hotkey's key is the one that, pressed in the panel, runs the hotkey (adds its indicator).
        /// </summary>
        [Fact]
        public void ACustomHotkeySetOnTheSettingsScreenRunsItsActionInThePanel()
        {
            var panel = new IndicatorPanel { PluginInfo = new PluginInfo(typeof(IndicatorPanel)).WithHotkeys() };
            var page = new PageModel();
            AddIndicatorCustomHotkeyInformation hotkey;
            using (new SettingsView(page, new PanelSettingsPlugin(panel)))
            {
                // What the screen's add button and the hotkey's indicator field do.
                IndicatorPanel.CustomHotkeys.겅(CustomHotkeysType.AddIndicator);
                hotkey = (AddIndicatorCustomHotkeyInformation)IndicatorPanel.CustomHotkeys.CustomHotkeys.Single().CustomHotkeyInfo;
                hotkey.ScriptInfo = Core.Instance.Indicators.All.First();
                // The hotkey's key shows "none" in the element the key goes to.
                PageElement noKey = page.Elements.Last(e => e.Template != null);

                page.Click(noKey.ParentId);
                page.Key(true, (int)Keys.A);
                page.Key(false, (int)Keys.A);
            }
            PanelHotkeys.OnKeyDown(panel, new NativeKeyEventArgs(NativeKey.A, NativeModifierKeys.None));

            Assert.Same(hotkey.ScriptInfo, panel.Added.Single());
        }

        private sealed class IndicatorPanel : Plugin, IIndicatorSupportedPlugin
        {
            public List<Hotkey> Hotkeys { get; } = new List<Hotkey>();

            public static CustomHotkeysContainer CustomHotkeys { get; } = new CustomHotkeysContainer(CustomHotkeysType.AddIndicator);

            public List<IndicatorInfo> Added { get; } = new List<IndicatorInfo>();

            public void AddIndicator(IndicatorInfo info, IList<SettingItem> settings) => this.Added.Add(info);
        }
    }
}
