/*
 * Shared logic for settings edited as a list of variable length, with an add button, a container
 * of entry rows and a caption element. Subclasses decide what an add creates and which entries to
 * build on populate, and they register each row through AddEntry. The base relays each row's value
 * change and removal as its own ValueChanged, and it calls Populate again after a removal.
 * ClearEntries detaches and disposes all rows and empties the container, so a subclass populate
 * calls it before adding rows again.
 */
namespace SettingItems {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BusinessLayer = TradingPlatform.BusinessLayer;
    using Plugins = TradingPlatform.PresentationLayer.Plugins;
    using ViewControllers = TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    abstract class SettingItemListViewController : ViewControllers.SettingItemViewController {
        readonly ViewControllers.ButtonViewController addButton;
        readonly List<SettingItemListEntryViewController> entries;
        protected readonly string itemsElementId;
        protected readonly string captionElementId;
        /// <summary>
        /// Whether the editor follows the docking state of its panel.
        /// </summary>
        protected bool DockingStateSensitive { get; set; } = true;
        /// <summary>
        /// Uses a default template; the other constructor lets a subclass supply its own.
        /// </summary>
        protected SettingItemListViewController(
            Plugins.IHtmlBindable bindedObject,
            BusinessLayer.SettingItem settingItem,
            string parentElementId = null
        ) : this(bindedObject, settingItem, j.ll.갾걛(), parentElementId) {
        }
        /// <summary>
        /// A list editor drawn from another template.
        /// </summary>
        protected SettingItemListViewController(
            Plugins.IHtmlBindable bindedObject,
            BusinessLayer.SettingItem settingItem,
            string templateName,
            string parentElementId
        ) : base(bindedObject, settingItem, templateName, parentElementId) {
            // The container and caption ids are suffixes of this editor's ElementId, so they
            // address elements inside this instance's markup.
            this.itemsElementId = ElementId + j.ll.갾걅();
            this.captionElementId = ElementId + j.ll.갾겑();
            // The add button is bound to the editor's own ElementId.
            this.addButton = new ViewControllers.ButtonViewController(bindedObject, ElementId);
            this.entries = new List<SettingItemListEntryViewController>();
        }
        protected override void OnInitialize() {
            base.OnInitialize();
            this.addButton.Initialize();
        }
        protected override void OnPopulate() {
            base.OnPopulate();
            this.addButton.Populate();
        }
        protected override void SubscribeEvents() {
            base.SubscribeEvents();
            this.addButton.Click += new System.EventHandler(this.OnAddClick);
        }
        protected override void UnsubscribeEvents() {
            base.UnsubscribeEvents();
            this.addButton.Click -= new System.EventHandler(this.OnAddClick);
        }
        public override void Dispose() {
            this.addButton.Dispose();
            // Clearing also unhooks the row handlers before each row is disposed.
            this.ClearEntries();
            base.Dispose();
        }
        protected abstract void OnAddClick(object sender, EventArgs e);
        void OnEntryValueChanged(ViewControllers.ViewController sender) {
            this.OnValueChanged(null);
        }
        /// <summary>
        /// By default a removal only reports a change and repopulates. A subclass removes the
        /// entry's item from the model before calling this, because otherwise Populate rebuilds the
        /// same row.
        /// </summary>
        protected virtual void OnEntryRemoveClick(ViewControllers.ViewController sender, EventArgs e) {
            this.OnValueChanged(null);
            this.Populate();
        }
        protected void AddEntry(SettingItemListEntryViewController entry) {
            // Initialize and Populate run before the handlers are attached, so values set while
            // the row is filled are not reported as edits.
            entry.Initialize();
            entry.Populate();
            entry.ValueChanged += new ViewControllers.ViewControllerValueChangedHandler(this.OnEntryValueChanged);
            entry.RemoveClick += new ViewControllers.ViewControllerEventHandler(this.OnEntryRemoveClick);
            this.entries.Add(entry);
        }
        protected void UpdateCaptionVisibility() {
            // The caption is shown only while at least one entry exists; callers invoke this after
            // changing the entries.
            this.BindedObject.UpdateHtml(this.captionElementId, Plugins.HtmlAction.SetVisible, this.entries.Any() ? j.ll.겨겞() : j.ll.겨걟());
        }
        protected void ClearEntries() {
            foreach (var entry in this.entries) {
                // Handlers are removed before disposal so a disposed row cannot raise events into
                // this editor.
                entry.ValueChanged -= new ViewControllers.ViewControllerValueChangedHandler(this.OnEntryValueChanged);
                entry.RemoveClick -= new ViewControllers.ViewControllerEventHandler(this.OnEntryRemoveClick);
                entry.Dispose();
            }
            this.entries.Clear();
            // The markup container is emptied as well, so the rendered rows disappear along with
            // their controllers.
            this.BindedObject.UpdateHtml(this.itemsElementId, Plugins.HtmlAction.SetInnerHtml, string.Empty);
        }
    }
}
