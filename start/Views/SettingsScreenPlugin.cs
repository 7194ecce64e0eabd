using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The settings screen (Plugin.SETTINGS_SCREEN, and the drawings' and indicators' settings): the
    /// settings of what it is opened with (a panel's PanelSettingsPlugin, a drawing's or an
    /// indicator's ICustomizable) on the page. Apply gives back those that wait for it, OK too and
    /// closes the screen.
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
    /// SettingItemViewController.CreateController picks for it; each change is given back at once,
    /// but one to a setting that waits for Apply (SettingItemApplyingType.Manual, as a VWAP item or
    /// an alert): Apply and OK give those back.
    /// A visual group with actions (a table's alerts: Add alert, an alert's Clone and Delete) shows
    /// its name and a button per action; a click runs it, and the page then shows the settings that
    /// it changed. The alerts' editor names its parts by fixed ids, so one alert's editor is shown at
    /// a time: the one its name's button picks, or that an action made.
    /// </summary>
    internal sealed class SettingsView : IDisposable
    {
        private readonly List<SettingItemViewController> controllers = new List<SettingItemViewController>();
        private readonly SynchronizationContext ui = SynchronizationContext.Current;
        private readonly ICustomizable customizable;
        private readonly PageParts page;
        private readonly HashSet<ISettingsGroup> groupsShown = new HashSet<ISettingsGroup>();
        private readonly HashSet<SettingItem> waiting = new HashSet<SettingItem>();
        private readonly HashSet<SettingItem> reshown = new HashSet<SettingItem>();
        private IList<SettingItem> settings;
        private string alertShown;

        public SettingsView(IHtmlBindable page, ICustomizable customizable)
        {
            this.page = new PageParts(page);
            this.customizable = customizable;
            this.Show();
        }

        private void Show(IList<AlertData> shown = null)
        {
            this.settings = customizable.Settings;
            foreach (SettingItem item in this.settings.SelectMany(WithInner).Where(i => i.Value is AlertData))
                if (shown?.FirstOrDefault(alert => alert.ID == ((AlertData)item.Value).ID) is AlertData kept)
                {
                    item.Value = kept;
                    this.waiting.Add(item);
                }
            (customizable as ICustomizableVisualGroups)?.ProcessSettingsVisualGroups(this.settings);
            this.Relate(null);
            foreach (SettingItem item in this.settings.Where(i => i.VisibilityMode is not (VisibilityMode.HiddenInSettingsUI or VisibilityMode.Hidden or VisibilityMode.Hide or VisibilityMode.Invisible)))
            {
                try
                {
                    SettingItemViewController controller = SettingItemViewController.CreateController(page, item, null, this.CreateController);
                    controller.Populate();
                    controller.Localize();
                    controller.ValueChanged += sender => this.OnValueChanged(item, sender);
                    controller.ValueChanged += sender => this.Relate((sender as SettingItemViewController)?.SettingItem ?? item);
                    this.controllers.Add(controller);
                }
                catch (InvalidOperationException ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
            this.Follow(this.controllers);
        }

        /// <summary>
        /// The settings' relations run (SettingItem.Relation): a setting whose relation names a
        /// parent, by name in the list that holds it (the first of a name counting), has its
        /// delegate called on showing (changed null, before the editors are made, so no value goes
        /// back) for each parent found, and after a change, which has gone back by then, for the
        /// changed setting; one whose delegate answers true has its editor filled in anew (Update), and
        /// each whose delegate ran has its texts put back, whatever it answers: a colour pair's pickers
        /// blank theirs as they are filled in, and some delegates fill the editor in themselves and
        /// answer false (ClusterChartRenderer.ChangeRelationOfCluser, the histogram's trade and delta
        /// colours).
        /// A value that a relation changes (the chart's right margin on a switch of its unit) raises
        /// its editor's change, so it goes back, or waits for Apply, as an edit does.
        /// </summary>
        private void Relate(SettingItem changed)
        {
            foreach (IEnumerable<SettingItem> list in new[] { this.settings }.Concat(this.settings.SelectMany(WithInner).Select(i => i.Value).OfType<IEnumerable<SettingItem>>()).ToList())
                foreach (SettingItem dependent in list.Where(i => i.Relation?.RelationDelegate != null).ToList())
                {
                    Dictionary<SettingItem, IEnumerable<object>> parents = dependent.Relation.Dependencies
                        .Select(d => (parent: list.FirstOrDefault(i => i.Name == d.Key), values: d.Value)).Where(p => p.parent != null).ToDictionary(p => p.parent, p => p.values);
                    foreach (SettingItem parent in parents.Keys.Where(p => changed == null || p == changed).ToList())
                    {
                        if (dependent.Relation.RelationDelegate(new SettingItemRelationParameters(parent, dependent, parents, changed == null)))
                            dependent.Update();
                        this.reshown.Add(dependent);
                    }
                }
            this.Follow(this.controllers);
        }

        /// <summary>
        /// Each editor, and those inside groups, shown and enabled as its setting is (inside a
        /// disabled group, disabled); one whose setting's relation ran has its texts again.
        /// </summary>
        private void Follow(IEnumerable<SettingItemViewController> editors, bool enabled = true)
        {
            foreach (SettingItemViewController editor in editors)
            {
                editor.Visible = editor.SettingItem.Visible;
                editor.Enabled = enabled && editor.SettingItem.Enabled;
                if (this.reshown.Remove(editor.SettingItem))
                    editor.Localize();
                this.Follow((editor as SettingItemGroupViewController)?.Controllers ?? Enumerable.Empty<SettingItemViewController>(), editor.Enabled);
            }
        }

        /// <summary>
        /// The editors the platform's factory leaves to its host: the hotkey list, and groups, which
        /// hand this factory on to their inner settings.
        /// </summary>
        private SettingItemViewController CreateController(IHtmlBindable page, SettingItem item, string parentId)
        {
            var group = item.VisualGroup as SettingItemVisualGroup;
            bool alert = item.Type == SettingItemType.AlertData;
            if (group != null && (alert || group.FirstActionInfo != null || group.SecondActionInfo != null) && this.groupsShown.Add(group))
                this.AddGroup(page, group, parentId, alert ? ((AlertData)item.Value).ID : null);
            if (alert && (this.alertShown ?? (this.alertShown = ((AlertData)item.Value).ID)) != ((AlertData)item.Value).ID)
                return new ClosedAlertViewController(page, item, parentId);
            if (item is SettingItemHotkeyList)
                return new 걤.HotkeysSettingItemViewController(page, item, parentId);
            if (item.Type == SettingItemType.Group)
                return new SettingItemGroupViewController(page, item, parentId, this.CreateController);
            return null;
        }

        /// <summary>
        /// The group's name (of an alert, given its ID, a button that shows its editor) and its actions' buttons.
        /// </summary>
        private void AddGroup(IHtmlBindable page, SettingItemVisualGroup group, string parentId, string alert)
        {
            string id = "visualGroup_" + this.groupsShown.Count;
            page.InsertTemplate("Setting.VisualGroup", id, parentId);
            page.UpdateHtml(id + ".name", HtmlAction.SetInnerHtml, System.Net.WebUtility.HtmlEncode(group.Name));
            if (alert != null)
                page.AddEventHandler(id + ".name", HtmlEvent.Click, (e, a) => this.Reshow(alert));
            foreach (var action in new[] { group.FirstActionInfo, group.SecondActionInfo }.OfType<GroupActionInfo>().Select((action, i) => (action, id: id + ".action" + i)))
            {
                page.UpdateHtml(action.id, HtmlAction.SetInnerHtml, action.action.Tooltip);
                page.UpdateHtml(action.id, HtmlAction.SetTooltip, action.action.Tooltip);
                page.AddEventHandler(action.id, HtmlEvent.Click, (e, a) => this.Run(action.action));
            }
        }

        /// <summary>
        /// The action, after a Yes where it asks first; the page then shows the alert it made (by its
        /// ID: two alerts may share a name), else the first alert of the name it hands
        /// back (Delete). An action whose ManualChangesApplyingType is
        /// Immediately (Clone, Delete) applies the changes waiting for Apply first, so a clone copies
        /// the alert as the page has it; a Deferred one (Add alert) leaves them waiting.
        /// </summary>
        private void Run(GroupActionInfo action)
        {
            void Execute()
            {
                if (action.ManualChangesApplyingType == ManualChangesApplyingType.Immediately)
                    this.Apply();
                var shown = this.settings.SelectMany(WithInner).Select(i => i.Value).OfType<AlertData>().Select(alert => alert.ID).ToList();
                string named = action.Execute();
                var alerts = this.customizable.Settings.SelectMany(WithInner).Where(i => i.Value is AlertData).ToList();
                this.Reshow(((alerts.FirstOrDefault(i => !shown.Contains(((AlertData)i.Value).ID)) ?? alerts.FirstOrDefault(i => (i.VisualGroup as SettingItemVisualGroup)?.Name == named))?.Value as AlertData)?.ID);
            }
            if (action.NeedActionConfirmation)
                Application.Instance.Notifications.ShowConfirmation(action.ConfirmationText, result =>
                {
                    if (result == MessageBoxResult.Yes)
                        Execute();
                });
            else
                Execute();
        }

        /// <summary>
        /// The settings read again and shown in place of the old, with the alert of that ID open (else
        /// the first). The actions change the owner's alerts, not those on the page, so an alert
        /// edited and still on the owner is shown as the page had it: an edit not yet applied is kept.
        /// </summary>
        private void Reshow(string alert)
        {
            var shown = this.settings.SelectMany(WithInner).Where(this.waiting.Contains).Select(i => i.Value).OfType<AlertData>().ToList();
            this.Dispose();
            this.page.Clear();
            this.groupsShown.Clear();
            this.alertShown = alert;
            this.Show(shown);
        }

        /// <summary>
        /// The setting and, of a group, the settings it holds, at any depth.
        /// </summary>
        private static IEnumerable<SettingItem> WithInner(SettingItem item) =>
            new[] { item }.Concat((item.Value as IEnumerable<SettingItem>)?.SelectMany(WithInner) ?? Enumerable.Empty<SettingItem>());

        /// <summary>
        /// The page as the view's controllers see it, with the elements they name kept, so that the
        /// view takes them all off it (some editors put parts at its top level).
        /// </summary>
        private sealed class PageParts : IHtmlBindable
        {
            private readonly IHtmlBindable page;
            private readonly HashSet<string> ids = new HashSet<string>();

            public PageParts(IHtmlBindable page) => this.page = page;

            public void Clear()
            {
                foreach (string id in this.ids)
                    this.page.UpdateHtml(id, HtmlAction.RemoveElement);
                this.ids.Clear();
            }

            public void AddEventHandler(string elementId, string eventName, JavaScriptHandler handler, bool stopPropogation = true, bool addPrefix = false)
            {
                this.ids.Add(elementId);
                this.page.AddEventHandler(elementId, eventName, handler, stopPropogation, addPrefix);
            }

            public void RemoveEventHandler(string elementId, string eventName, JavaScriptHandler handler) => this.page.RemoveEventHandler(elementId, eventName, handler);

            public void UpdateHtml(string elementId, HtmlAction htmlAction, string value = null)
            {
                this.ids.Add(elementId);
                this.page.UpdateHtml(elementId, htmlAction, value);
            }

            public void InsertTemplate(string templateName, string elementId, string parentNodeId = null, HtmlInsertPosition position = HtmlInsertPosition.BeforeEnd)
            {
                this.ids.Add(elementId);
                this.page.InsertTemplate(templateName, elementId, parentNodeId, position);
            }

            public NativeJavascriptResponse GetHtmlValue(string elementId, HtmlGetValueAction htmlAction, string additionalParam = null) => this.page.GetHtmlValue(elementId, htmlAction, additionalParam);
        }

        /// <summary>
        /// The place of an alert whose editor is not shown: an empty element.
        /// </summary>
        private sealed class ClosedAlertViewController : SettingItemViewController
        {
            public ClosedAlertViewController(IHtmlBindable page, SettingItem item, string parentId)
                : base(page, item, "Setting.ClosedAlert", parentId)
            {
            }

            public override void Localize()
            {
            }
        }

        /// <summary>
        /// The setting changed is given back alone, inside copies of the groups that hold it (its
        /// owner leaves the settings a list does not hold as they are), so a change does not apply
        /// the others again: the symbol again would reload the panel, and the chart's hidden
        /// indicators, overlays and drawings would be added once more. The hotkey editor changes the
        /// hotkeys themselves as the keys are pressed; applying the list then would rebuild the
        /// editor's rows under it. A symbol picked in a symbol field arrives on a worker thread; it
        /// is applied on the screen's. A change to a setting that waits for Apply (the editor's
        /// sender's setting, or, where the sender is no setting's editor, any in the top-level
        /// setting) is left to Apply and OK: an alert's would run its actions on each edit. Its
        /// owner reads a list by name, the first of a name counting: a setting that shares its name
        /// with an earlier one of its list would not count in the whole list and goes back in none.
        /// Alone, a volume analysis renderer's flat "Visible" on the chart would reach the drawings,
        /// the bar timer and every renderer that reads that name.
        /// </summary>
        private void OnValueChanged(SettingItem item, ViewController sender)
        {
            SettingItem changed = (sender as SettingItemViewController)?.SettingItem;
            if (changed == null || !WithInner(item).Contains(changed))
                changed = item;
            IEnumerable<SettingItem> level = new[] { this.settings }.Concat(WithInner(item).Select(i => i.Value).OfType<IEnumerable<SettingItem>>()).First(l => l.Contains(changed));
            this.waiting.UnionWith(WithInner(changed).Where(i => i.ApplyingType == SettingItemApplyingType.Manual));
            if (sender is 걤.HotkeysSettingItemViewController || WithInner(changed).Any(i => i.ApplyingType == SettingItemApplyingType.Manual)
                || level.TakeWhile(i => i != changed).Any(i => i.Name == changed.Name))
                return;
            List<SettingItem> settings = Picked(new[] { item }, i => i == changed);
            if (this.ui != null && SynchronizationContext.Current != this.ui)
                this.ui.Post(state => this.customizable.Settings = settings, null);
            else
                this.customizable.Settings = settings;
            this.ShowAccount(changed);
        }

        /// <summary>
        /// After a symbol is given back, the account shown as its owner then has it (one of another
        /// connection gives way to the symbol's own), on the screen's thread once the symbol is applied.
        /// </summary>
        private void ShowAccount(SettingItem changed)
        {
            SettingItem shown = this.settings.FirstOrDefault(i => i.Type == SettingItemType.Account);
            if (changed.Type != SettingItemType.Symbol || shown == null)
                return;
            SendOrPostCallback show = state =>
            {
                if (new SettingsHolder(this.customizable.Settings).TryGetValue(shown.Name, out SettingItem account))
                {
                    shown.Value = account.Value;
                    shown.Update();
                }
            };
            if (this.ui != null && SynchronizationContext.Current != this.ui)
                this.ui.Post(show, null);
            else
                show(null);
        }

        /// <summary>
        /// The settings that wait for Apply (SettingItemApplyingType.Manual) changed on the page since
        /// the last Apply, as the page has them, in copies of the groups that hold them; the others
        /// went back as they changed, the hotkeys as their editor changed them. One not changed goes
        /// back in none: the chart hands its five VWAPs' settings, listed flat under one name each, to
        /// every VWAP, which reads the first. A new list: the owner's setter takes its merged groups
        /// out of the list it is given. An alert given back may have a new name, which its button
        /// takes from the owner's alerts: the page then shows the alerts again, the same alert open (by
        /// its ID: two alerts may share a name).
        /// </summary>
        public void Apply()
        {
            List<SettingItem> applied = Picked(this.settings, this.waiting.Contains);
            this.customizable.Settings = applied;
            this.waiting.Clear();
            if (applied.SelectMany(WithInner).Any(i => i.Value is AlertData))
                this.Reshow(this.alertShown);
        }

        /// <summary>
        /// The settings picked and copies of the groups that hold one, each copy with those alone.
        /// </summary>
        private static List<SettingItem> Picked(IEnumerable<SettingItem> items, Func<SettingItem, bool> picked) =>
            items.Select(i => picked(i) ? i
                : i.Value is IEnumerable<SettingItem> inner && Picked(inner, picked) is { Count: > 0 } some ? Copy(i, some) : null).Where(i => i != null).ToList();

        /// <summary>
        /// A copy of the group that holds the settings given.
        /// </summary>
        private static SettingItem Copy(SettingItem group, List<SettingItem> inner)
        {
            SettingItem copy = group.GetCopy();
            copy.Value = inner;
            return copy;
        }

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
