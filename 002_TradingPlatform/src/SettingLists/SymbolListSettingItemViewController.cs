/*
 * Edits a SettingItemList whose value is a list of child settings and shows one symbol row for
 * each SettingItemSymbol child. Populate rebuilds the rows from the list, and add appends a new
 * symbol setting with a null value together with its row. Removal deletes the row's setting from
 * the list before the base repopulates.
 */
namespace SettingLists {
    using System;
    using System.Collections.Generic;
    using BusinessLayer = TradingPlatform.BusinessLayer;
    using Plugins = TradingPlatform.PresentationLayer.Plugins;
    using ViewControllers = TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    sealed class SymbolListSettingItemViewController : SettingItems.SettingItemListViewController {
        readonly BusinessLayer.SettingItemList settingItemList;
        public SymbolListSettingItemViewController(
            Plugins.IHtmlBindable bindedObject,
            BusinessLayer.SettingItem settingItem,
            string parentElementId = null
        ) : base(bindedObject, settingItem, parentElementId) {
            // The cast gives null if the setting is not a SettingItemList.
            this.settingItemList = settingItem as BusinessLayer.SettingItemList;
        }
        protected override void OnPopulate() {
            base.OnPopulate();
            // Rows are cleared after the base populate, so each populate builds them again from
            // the current list.
            this.ClearEntries();
            foreach (var item in (this.settingItemList.Value as IList<BusinessLayer.SettingItem>)) {
                var symbolItem = item as BusinessLayer.SettingItemSymbol;
                // Children that are not symbol settings, or whose value is neither empty nor a
                // Symbol, get no row but stay in the list.
                if (symbolItem != null && (symbolItem.Value == null || symbolItem.Value is BusinessLayer.Symbol)) {
                    var entry = new SettingItems.SymbolListEntryViewController(this.BindedObject, symbolItem, this.itemsElementId);
                    this.AddEntry(entry);
                }
            }
            // The caption is shown only when at least one row was built; children without a row do
            // not count.
            this.UpdateCaptionVisibility();
        }
        public override void Localize() {
            base.Localize();
            this.BindedObject.UpdateHtml(this.captionElementId, Plugins.HtmlAction.SetInnerHtml, BusinessLayer.loc._(j.ll.걪걩(), null, j.ll.갾겸()));
        }
        public override void Dispose() {
            this.ClearEntries();
            base.Dispose();
        }
        protected override void OnAddClick(object sender, EventArgs e) {
            var items = this.settingItemList.Value as IList<BusinessLayer.SettingItem>;
            // The suffix counts all children, including those without a row: a list of 3 children
            // gives suffix 4.
            var symbolItem = new BusinessLayer.SettingItemSymbol($"{j.ll.걪걺()}{items.Count + 1}", null, 0);
            items.Add(symbolItem);
            var entry = new SettingItems.SymbolListEntryViewController(this.BindedObject, symbolItem, this.itemsElementId);
            this.AddEntry(entry);
            this.UpdateCaptionVisibility();
            // The new entry has a null value; the next populate still rebuilds its row.
            this.OnValueChanged(null);
        }
        /// <summary>
        /// The setting is removed before the base call because the base repopulates from this list.
        /// Only symbol rows are ever added, so the sender is always one of them.
        /// </summary>
        protected override void OnEntryRemoveClick(ViewControllers.ViewController sender, EventArgs e) {
            var items = this.settingItemList.Value as IList<BusinessLayer.SettingItem>;
            items.Remove((sender as SettingItems.SymbolListEntryViewController).SymbolSettingItem);
            base.OnEntryRemoveClick(sender, e);
        }
    }
}
