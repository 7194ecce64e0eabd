/*
 * Presents a SettingItemAction as a button with an optional caption label, and a click on the
 * button runs the delegate stored as the setting's value. The constructor builds both child
 * controllers, and the lifecycle overrides pass initialization, population, enablement and
 * disposal on to them. The click handler is attached and detached through the base subscribe
 * hooks.
 */
namespace SettingItems {
    using System;
    using BusinessLayer = TradingPlatform.BusinessLayer;
    using Plugins = TradingPlatform.PresentationLayer.Plugins;
    using ViewControllers = TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    sealed class ActionSettingItemViewController : ViewControllers.SettingItemViewController {
        BusinessLayer.SettingItemAction actionItem;
        ViewControllers.ButtonViewController button;
        ViewControllers.LabelViewController label;
        protected override string MainElementId {
            get { return this.ElementId + j.ll.겕걬(); }
        }
        public ActionSettingItemViewController(
            Plugins.IHtmlBindable bindedObject,
            BusinessLayer.SettingItem settingItem,
            string parentElementId = null
        ) : base(bindedObject, settingItem, j.ll.갾겄(), parentElementId) {
            // Kept separately from SettingItem because the click handler reads its Value; if the
            // setting is not a SettingItemAction, the cast gives null.
            this.actionItem = settingItem as BusinessLayer.SettingItemAction;
            this.button = new ViewControllers.ButtonViewController(bindedObject, ElementId);
            this.label = new ViewControllers.LabelViewController(bindedObject, this.ElementId + j.ll.걩걚());
        }
        protected override void OnInitialize() {
            base.OnInitialize();
            this.button.Initialize();
            this.label.Initialize();
        }
        protected override void OnPopulate() {
            base.OnPopulate();
            this.button.Populate();
            this.button.Text = BusinessLayer.loc._(this.SettingItem.Text, null, j.ll.갾걱());
            this.label.Populate();
            this.label.Text = BusinessLayer.loc._(((BusinessLayer.SettingItemAction)this.SettingItem).LabelText, null, j.ll.갾걱());
            // The label is hidden whenever the localized LabelText is null or empty, so an action
            // without caption text shows only the button.
            this.label.Visible = !string.IsNullOrEmpty(this.label.Text);
        }
        protected override void SubscribeEvents() {
            base.SubscribeEvents();
            this.button.Click += OnButtonClick;
        }
        protected override void UnsubscribeEvents() {
            base.UnsubscribeEvents();
            this.button.Click -= OnButtonClick;
        }
        void OnButtonClick(object sender, EventArgs e) {
            // The value is read at click time, so the delegate that runs is the one stored when
            // the user clicks. A value of any other type does nothing, and the delegate always
            // receives null as its argument.
            var action = this.actionItem.Value as BusinessLayer.SettingItemActionDelegate;
            if (action != null) {
                action(null);
            }
        }
        protected override void UpdateEnability() {
            if (this.button != null) {
                this.button.Enabled = this.Enabled;
            }
            if (this.label != null) {
                this.label.Enabled = this.Enabled;
            }
        }
        public override void Localize() {
            // Only the button text is refreshed here; the label keeps the text it received during
            // populate.
            this.button.Text = BusinessLayer.loc._(this.SettingItem.Text, null, j.ll.갾걱());
        }
        public override void Dispose() {
            base.Dispose();
            this.button.Dispose();
            this.label.Dispose();
            this.actionItem = null;
        }
    }
}
