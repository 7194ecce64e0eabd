/*
 * Base for one row of a list editor. It renders from a template, owns a remove button under its
 * own element id, and turns the button's click into a RemoveClick event that carries the row as
 * its sender. Subclasses add their own editors and call these base lifecycle overrides so that the
 * button is initialized, populated, subscribed and disposed.
 */
namespace SettingItems {
    using System;
    using Plugins = TradingPlatform.PresentationLayer.Plugins;
    using ViewControllers = TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    abstract class SettingItemListEntryViewController : ViewControllers.TemplateViewController {
        readonly ViewControllers.ButtonViewController removeButton;
        public event ViewControllers.ViewControllerEventHandler RemoveClick;
        public SettingItemListEntryViewController(
            Plugins.IHtmlBindable bindedObject,
            string templateName,
            string parentElementId = null
        ) : base(bindedObject, templateName, parentElementId) {
            this.removeButton = new ViewControllers.ButtonViewController(this.BindedObject, this.ElementId + j.ll.겕게());
        }
        protected override void OnInitialize() {
            base.OnInitialize();
            this.removeButton.Initialize();
        }
        protected override void OnPopulate() {
            base.OnPopulate();
            this.removeButton.Populate();
        }
        protected override void SubscribeEvents() {
            this.removeButton.Click += this.OnRemoveButtonClick;
        }
        protected override void UnsubscribeEvents() {
            this.removeButton.Click -= this.OnRemoveButtonClick;
        }
        public override void Dispose() {
            this.removeButton.Dispose();
            base.Dispose();
        }
        void OnRemoveButtonClick(object sender, EventArgs e) {
            // The row is passed as the sender so the owning list can tell which entry to remove;
            // with no subscriber nothing happens.
            this.RemoveClick?.Invoke(this, EventArgs.Empty);
        }
    }
}
