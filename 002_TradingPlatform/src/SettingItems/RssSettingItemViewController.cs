/*
 * Edits the Rss collection held in a setting's value as a list of rows, one per RssItem, and each
 * row has name and URL text boxes and a remove button. Rows write edits straight into their
 * RssItem and raise ValueChanged, which the outer controller relays as its own change. Adding
 * appends a new item and its row. Removing first asks for confirmation in a message box and then
 * rebuilds every row through Populate. A separate element, shown only while rows exist, is toggled
 * after each add or removal.
 */
namespace SettingItems {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BusinessLayer = TradingPlatform.BusinessLayer;
    using Plugins = TradingPlatform.PresentationLayer.Plugins;
    using ViewControllers = TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    class RssSettingItemViewController : ViewControllers.SettingItemViewController {
        BusinessLayer.Utils.Rss rss;
        ViewControllers.ButtonViewController addButton;
        List<RssItemViewController> items;
        readonly string itemsElementId;
        /// <summary>
        /// One row bound to a single RssItem; edits in its text boxes change that same object,
        /// which the outer Rss also holds.
        /// </summary>
        sealed class RssItemViewController : ViewControllers.TemplateViewController {
            BusinessLayer.Utils.RssItem rssItem;
            ViewControllers.TextBoxViewController nameTextBox;
            ViewControllers.TextBoxViewController urlTextBox;
            ViewControllers.ButtonViewController removeButton;
            public event ViewControllers.ViewControllerEventHandler RemoveClick;
            /// <summary>
            /// Reads the live text box text rather than RssItem.Name; the removal prompt shows this
            /// value.
            /// </summary>
            public string Name {
                get { return this.nameTextBox.Text; }
            }
            public BusinessLayer.Utils.RssItem RssItem {
                get { return this.rssItem; }
                private set { this.rssItem = value; }
            }
            public RssItemViewController(
                Plugins.IHtmlBindable bindedObject,
                BusinessLayer.Utils.RssItem rssItem,
                string templateName,
                string parentElementId = null
            ) : base(bindedObject, templateName, parentElementId) {
                this.RssItem = rssItem;
                this.nameTextBox = new ViewControllers.TextBoxViewController(this.BindedObject, this.ElementId + j.ll.걬겉(), false);
                this.urlTextBox = new ViewControllers.TextBoxViewController(this.BindedObject, this.ElementId + j.ll.걪겱(), false);
                this.removeButton = new ViewControllers.ButtonViewController(this.BindedObject, this.ElementId + j.ll.겕게());
            }
            protected override void OnInitialize() {
                base.OnInitialize();
                this.removeButton.Initialize();
                this.nameTextBox.Initialize();
                this.urlTextBox.Initialize();
            }
            protected override void OnPopulate() {
                base.OnPopulate();
                this.removeButton.Populate();
                this.nameTextBox.Initialize();
                this.urlTextBox.Initialize();
                this.nameTextBox.Text = this.RssItem.Name;
                this.urlTextBox.Text = this.RssItem.Url;
            }
            protected override void SubscribeEvents() {
                this.nameTextBox.ValueChanged += new ViewControllers.ViewControllerValueChangedHandler(this.OnNameChanged);
                this.urlTextBox.ValueChanged += new ViewControllers.ViewControllerValueChangedHandler(this.OnUrlChanged);
                this.removeButton.Click += OnRemoveButtonClick;
            }
            protected override void UnsubscribeEvents() {
                this.nameTextBox.ValueChanged -= new ViewControllers.ViewControllerValueChangedHandler(this.OnNameChanged);
                this.urlTextBox.ValueChanged -= new ViewControllers.ViewControllerValueChangedHandler(this.OnUrlChanged);
                this.removeButton.Click -= OnRemoveButtonClick;
            }
            public override void Dispose() {
                this.removeButton.Dispose();
                this.RssItem = null;
                base.Dispose();
            }
            void OnNameChanged(ViewControllers.ViewController sender) {
                // While the base controller has events suspended, the edit is not copied into the
                // item and no change is raised.
                if (this.SuspendEventsEnabled)
                    return;
                this.RssItem.Name = this.nameTextBox.Text;
                this.OnValueChanged(null);
            }
            void OnUrlChanged(ViewControllers.ViewController sender) {
                if (this.SuspendEventsEnabled)
                    return;
                this.RssItem.Url = this.urlTextBox.Text;
                this.OnValueChanged(null);
            }
            void OnRemoveButtonClick(object sender, EventArgs e) {
                this.RaiseRemoveClick();
            }
            void RaiseRemoveClick() {
                // The sender is the row itself, which the outer handler casts back to find the
                // RssItem to delete.
                this.RemoveClick?.Invoke(this, EventArgs.Empty);
            }
        }
        public RssSettingItemViewController(
            Plugins.IHtmlBindable bindedObject,
            BusinessLayer.SettingItem settingItem,
            string parentElementId = null
        ) : base(bindedObject, settingItem, j.ll.갾갿(), parentElementId) {
            // The Rss is taken by reference from the setting's value, so adds and removes below
            // change the setting directly; a value of another type leaves this null.
            this.rss = settingItem.Value as BusinessLayer.Utils.Rss;
            this.addButton = new ViewControllers.ButtonViewController(bindedObject, ElementId);
            this.items = new List<RssItemViewController>();
            // Container that every row renders into; populate clears its inner HTML before rows
            // are rebuilt.
            this.itemsElementId = ElementId + j.ll.갾걐();
        }
        protected override void OnInitialize() {
            base.OnInitialize();
            this.addButton.Initialize();
        }
        /// <summary>
        /// Old rows are disposed and the container emptied before rows are added, so repeated
        /// populates, such as the one after each removal, do not stack duplicate rows.
        /// </summary>
        protected override void OnPopulate() {
            foreach (var item in this.items)
                item.Dispose();
            this.items.Clear();
            this.BindedObject.UpdateHtml(this.itemsElementId, Plugins.HtmlAction.SetInnerHtml, string.Empty);
            base.OnPopulate();
            this.addButton.Populate();
            // Walks a snapshot so that removing from the Rss inside the loop does not alter the
            // sequence being walked. An item whose name and URL were both cleared is dropped from
            // the Rss instead of shown.
            foreach (var rssItem in this.rss.ToArray()) {
                if (this.IsEmpty(rssItem))
                    this.rss.Remove(rssItem);
                else
                    this.AddItem(rssItem);
            }
        }
        void OnItemValueChanged(ViewControllers.ViewController sender) {
            this.OnValueChanged(null);
        }
        void OnItemRemoveClick(ViewControllers.ViewController sender, EventArgs e) {
            // Only rows created in AddItem are wired to this handler.
            var item = sender as RssItemViewController;
            if (item != null) {
                var parameters = new Plugins.MessageBoxParameters() {
                    Message = string.Format(BusinessLayer.loc.key(j.ll.갾겟()), item.Name),
                    Buttons = Plugins.MessageBoxButton.YesNo,
                    Callback = result => {
                        // Only a Yes answer removes the item. The change is reported first, then
                        // Populate rebuilds the rows from the updated Rss and the placeholder
                        // visibility is refreshed.
                        if (result == Plugins.MessageBoxResult.Yes) {
                            this.rss.Remove(item.RssItem);
                            this.OnValueChanged(null);
                            this.Populate();
                            this.UpdateNoItemsVisibility();
                        }
                    },
                };
                Plugins.Application.Instance.Notifications.ShowMessageBox(parameters, null);
            }
        }
        protected override void SubscribeEvents() {
            base.SubscribeEvents();
            this.addButton.Click += this.OnAddButtonClick;
        }
        protected override void UnsubscribeEvents() {
            base.UnsubscribeEvents();
            this.addButton.Click -= this.OnAddButtonClick;
        }
        void OnAddButtonClick(object sender, EventArgs e) {
            var rssItem = new BusinessLayer.Utils.RssItem() { Active = true, };
            // The suffix is the item count plus one, taken before the add. With items suffixed 1,
            // 2 and 3, removing 2 leaves a count of 2, so the next new item also gets suffix 3.
            rssItem.Name = j.ll.갾겼() + (this.rss.Count + 1).ToString();
            rssItem.Url = string.Empty;
            this.rss.Add(rssItem);
            // Only the new row is built, so existing rows keep their current state without a full
            // populate.
            this.AddItem(rssItem);
            this.OnValueChanged(null);
        }
        void AddItem(BusinessLayer.Utils.RssItem rssItem) {
            var item = new RssItemViewController(this.BindedObject, rssItem, j.ll.갾걣(), this.itemsElementId);
            item.Initialize();
            item.Populate();
            // Handlers are attached after Initialize and Populate, so any change the row raises
            // while filling its boxes does not reach this controller.
            item.ValueChanged += new ViewControllers.ViewControllerValueChangedHandler(this.OnItemValueChanged);
            item.RemoveClick += new ViewControllers.ViewControllerEventHandler(this.OnItemRemoveClick);
            this.items.Add(item);
            this.UpdateNoItemsVisibility();
        }
        bool IsEmpty(BusinessLayer.Utils.RssItem rssItem) {
            // Both must be null or empty; an item with only a name or only a URL is kept.
            return string.IsNullOrEmpty(rssItem.Name) && string.IsNullOrEmpty(rssItem.Url);
        }
        void UpdateNoItemsVisibility() {
            // Toggles a fixed element id, not one prefixed with ElementId, according to whether
            // any row exists.
            if (this.items.Count > 0)
                this.BindedObject.UpdateHtml(j.ll.갾걂(), Plugins.HtmlAction.SetVisible, j.ll.겨겞());
            else
                this.BindedObject.UpdateHtml(j.ll.갾걂(), Plugins.HtmlAction.SetVisible, j.ll.겨걟());
        }
    }
}
