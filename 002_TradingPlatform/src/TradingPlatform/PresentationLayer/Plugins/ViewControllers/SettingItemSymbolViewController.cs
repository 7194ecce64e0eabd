/*
 * Edits a symbol setting through a symbol lookup control whose label is the translated setting
 * text. Lifecycle calls are forwarded to the lookup, and a populate pushes the setting's symbol
 * into it. A lookup change writes the selected symbol back to the setting before raising this
 * controller's value change.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;

    /// <summary>
    /// Setting item UI controls for symbol look up.
    /// Contains a symbol look up and label.
    /// </summary>
    public class SettingItemSymbolViewController : SettingItemViewController
    {
        public const string symbolLookupExtendedCombo = "symbolLookupExtendedCombo";

        private readonly SymbolLookupViewController symbolLookup;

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
        public SettingItemSymbolViewController(IHtmlBindable bindedObject, TradingPlatform.BusinessLayer.SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, global::j.ll.걎걌(), parentId)
        {
            // The lookup shares this controller's ElementId.
            this.symbolLookup = new SymbolLookupViewController(bindedObject, ElementId);
        }

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.symbolLookup.Initialize();
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.symbolLookup.Populate();
            // Set after the lookup is populated; a value that is not a Symbol shows as null.
            this.symbolLookup.SelectedSymbol = SettingItem.Value as Symbol;
            // Refreshes the lookup label on each populate.
            Localize();
        }

        /// <inheritdoc />
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.symbolLookup.ValueChanged += this.OnSymbolLookupValueChanged;
        }

        /// <inheritdoc />
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.symbolLookup.ValueChanged -= this.OnSymbolLookupValueChanged;
        }

        /// <inheritdoc />
        protected override void UpdateEnability()
        {
            // Enabled and visible state are forwarded only to the lookup; the base versions are
            // not called.
            this.symbolLookup.Enabled = Enabled;
        }

        /// <inheritdoc />
        protected override void UpdateVisibility()
        {
            this.symbolLookup.Visible = Visible;
        }

        /// <inheritdoc />
        public override void Localize()
        {
            base.Localize();
            // Translates the setting's Text, not its Name.
            this.symbolLookup.Label = TradingPlatform.BusinessLayer.loc._(this.SettingItem.Text, localizationNamespace: global::j.ll.걎겺());
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // The lookup is disposed before the base controller.
            this.symbolLookup.Dispose();
            base.Dispose();
        }

        private void OnSymbolLookupValueChanged(ViewController sender)
        {
            // Writes back before raising the change, so listeners read the new symbol.
            this.SettingItem.Value = this.symbolLookup.SelectedSymbol;
            OnValueChanged();
        }
    }
}
