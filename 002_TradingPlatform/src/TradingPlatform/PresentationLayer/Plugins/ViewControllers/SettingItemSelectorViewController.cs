namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes one of a list of items, with a drop-down list. The base binds the
    /// list's items and choice to the setting under names of the hidden string table, which name no
    /// property while its strings are blank: the list is given the selector's items and choice here,
    /// through the base's converters, and a pick is the setting's value before the change is told.
    /// </summary>
    internal class SettingItemSelectorViewController : SettingItemComboViewController
    {
        public SettingItemSelectorViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }

        protected override void OnPopulate()
        {
            if (SettingItem is SettingItemSelector selector && CreateItemsConverter().TryConvert(selector.Items, selector.Items.GetType(), selector, out object items))
            {
                dropDown.Items = (List<ComboItem>)items;
                if (CreateSelectedItemConverter().TryConvert(selector.Value, typeof(ComboItem), selector, out object selected))
                    dropDown.SelectedItem = (ComboItem)selected;
            }
            base.OnPopulate();
        }

        /// <summary>
        /// Ahead of the base's handler, which tells the change.
        /// </summary>
        protected override void SubscribeEvents()
        {
            dropDown.ValueChanged += OnPicked;
            base.SubscribeEvents();
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            dropDown.ValueChanged -= OnPicked;
        }

        /// <summary>
        /// The choice picked is the setting's value; the one made while the editor is filled is
        /// the setting's already.
        /// </summary>
        private void OnPicked(ViewController sender)
        {
            if (SuspendEventsEnabled || dropDown.SelectedItem == null || !CreateSelectedItemConverter().TryConvert(dropDown.SelectedItem, typeof(SelectItem), dropDown, out object value))
                return;
            SettingItem.Value = value;
            SettingItem.WasChangedManually = true;
        }
    }
}
