using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The settings screen (Plugin.SETTINGS_SCREEN, and the drawings' and indicators' settings): the
    /// settings of what it is opened with (a panel's PanelSettingsPlugin, a drawing's or an
    /// indicator's ICustomizable) on the page. Apply gives them all back, OK too and closes the screen.
    /// </summary>
    internal sealed class SettingsScreenPlugin : PagePlugin
    {
        private SettingsView view;

        public override Size DefaultSize => new Size(600, 940);

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            this.CustomTitle = new[] { "title", "header", "Caption", PluginOpenArgs.Title }.Select(key => args?.GetValue<string>(key)).FirstOrDefault(title => title != null);
            var customizable = Find<ICustomizable>(args);
            if (customizable == null)
                return;
            this.AddButton("settings_apply", loc._("Apply"), () => this.view.Apply());
            this.AddButton("settings_ok", loc._("OK"), () =>
            {
                this.view.Apply();
                this.Window.Close(PluginClosingContext.User);
            });
            this.view = new SettingsView(this.Page, customizable);
        }

        public override void Dispose()
        {
            this.view?.Dispose();
            base.Dispose();
        }
    }

    /// <summary>
    /// The settings of an ICustomizable on a page, each through the view controller that
    /// SettingItemViewController.CreateController picks for it; each change is given back at once.
    /// </summary>
    internal sealed class SettingsView : IDisposable
    {
        private readonly List<SettingItemViewController> controllers = new List<SettingItemViewController>();
        private readonly SynchronizationContext ui = SynchronizationContext.Current;
        private readonly ICustomizable customizable;
        private readonly IList<SettingItem> settings;

        public SettingsView(IHtmlBindable page, ICustomizable customizable)
        {
            this.customizable = customizable;
            this.settings = customizable.Settings;
            (customizable as ICustomizableVisualGroups)?.ProcessSettingsVisualGroups(this.settings);
            foreach (SettingItem item in this.settings.Where(i => i.VisibilityMode is not (VisibilityMode.HiddenInSettingsUI or VisibilityMode.Hidden or VisibilityMode.Hide)))
            {
                try
                {
                    SettingItemViewController controller = SettingItemViewController.CreateController(page, item, null, this.CreateController);
                    controller.Populate();
                    controller.Localize();
                    controller.ValueChanged += sender => this.OnValueChanged(item, sender);
                    this.controllers.Add(controller);
                }
                catch (InvalidOperationException ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        /// <summary>
        /// The editors the platform's factory leaves to its host: the hotkey list, and groups, which
        /// hand this factory on to their inner settings.
        /// </summary>
        private SettingItemViewController CreateController(IHtmlBindable page, SettingItem item, string parentId)
        {
            if (item is SettingItemHotkeyList)
                return new 걤.HotkeysSettingItemViewController(page, item, parentId);
            if (item.Type == SettingItemType.Group)
                return new SettingItemGroupViewController(page, item, parentId, this.CreateController);
            return null;
        }

        /// <summary>
        /// The setting changed is given back alone (its owner leaves the settings a list does not
        /// hold as they are), so a change does not apply the others again: the symbol again would
        /// reload the panel. The hotkey editor changes the hotkeys themselves as the keys are
        /// pressed; applying the list then would rebuild the editor's rows under it. A symbol picked
        /// in a symbol field arrives on a worker thread; it is applied on the screen's.
        /// </summary>
        private void OnValueChanged(SettingItem item, ViewController sender)
        {
            if (sender is 걤.HotkeysSettingItemViewController)
                return;
            if (this.ui != null && SynchronizationContext.Current != this.ui)
                this.ui.Post(state => this.customizable.Settings = new List<SettingItem> { item }, null);
            else
                this.customizable.Settings = new List<SettingItem> { item };
        }

        /// <summary>
        /// A copy of the list: the owner's setter takes its merged groups out of the list it is given.
        /// </summary>
        public void Apply() => this.customizable.Settings = this.settings.ToList();

        /// <summary>
        /// A controller's fault is logged, as the page logs a handler's, and the others are still
        /// disposed: closing the screen goes on.
        /// </summary>
        public void Dispose()
        {
            foreach (SettingItemViewController controller in this.controllers)
            {
                try
                {
                    controller.Dispose();
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
            this.controllers.Clear();
        }
    }
}
