namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using BusinessLayer;
    using BusinessLayer.DataBinding;

    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.ViewControllers.Converters;

    /// <summary>
    /// Setting item UI controls for combo box.
    /// Contains a label and combo box.
    /// </summary>
    internal class SettingItemComboViewController : SettingItemDropDownViewController
    {
        /// <summary>
        /// Default c-tor
        /// </summary>
        /// <param name="bindedObject">
        /// Entity to bind this controller
        /// </param>
        /// <param name="settingItem">
        /// Setting item 
        /// </param>
        /// <param name="parentId">
        /// Identifier of parent element
        /// </param>
        public SettingItemComboViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, global::j.ll.걪겕(), parentId)
        { 
        }

        /// <inheritdoc />
        protected override IBindingValueConverter CreateItemsConverter() => new SelectItemCollectionComboItemCollectionConverter();

        /// <inheritdoc />
        protected override IBindingValueConverter CreateSelectedItemConverter() => new SelectItemComboItemConverter();
    }
}
