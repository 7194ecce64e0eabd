/*
 * One row of a symbol list: a symbol lookup bound to a single SettingItemSymbol, plus the remove
 * button from the base row. Choosing a symbol writes it into the setting's Value and raises
 * ValueChanged, which the owning list passes on as its own change.
 */
namespace SettingItems {
    using BusinessLayer = TradingPlatform.BusinessLayer;
    using Plugins = TradingPlatform.PresentationLayer.Plugins;
    using ViewControllers = TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    sealed class SymbolListEntryViewController : SettingItemListEntryViewController {
        readonly ViewControllers.SymbolLookupViewController symbolLookup;
        /// <summary>
        /// Public so the owning list can find this setting and remove it from its collection when
        /// the row's remove button is clicked.
        /// </summary>
        public readonly BusinessLayer.SettingItemSymbol SymbolSettingItem;
        public SymbolListEntryViewController(
            Plugins.IHtmlBindable bindedObject,
            BusinessLayer.SettingItemSymbol symbolSettingItem,
            string parentElementId = null
        ) : base(bindedObject, j.ll.갾겧(), parentElementId) {
            this.SymbolSettingItem = symbolSettingItem;
            this.symbolLookup = new ViewControllers.SymbolLookupViewController(bindedObject, this.ElementId);
        }
        protected override void OnInitialize() {
            base.OnInitialize();
            this.symbolLookup.Initialize();
        }
        protected override void OnPopulate() {
            base.OnPopulate();
            this.symbolLookup.Populate();
            // A value that is not a Symbol becomes a null selection.
            this.symbolLookup.SelectedSymbol = this.SymbolSettingItem.Value as BusinessLayer.Symbol;
            // Called here so the lookup's label is set each time the row is populated.
            this.Localize();
        }
        protected override void SubscribeEvents() {
            // The base call keeps the inherited remove button's click wired.
            base.SubscribeEvents();
            this.symbolLookup.ValueChanged += new ViewControllers.ViewControllerValueChangedHandler(this.OnSymbolChanged);
        }
        protected override void UnsubscribeEvents() {
            base.UnsubscribeEvents();
            this.symbolLookup.ValueChanged -= new ViewControllers.ViewControllerValueChangedHandler(this.OnSymbolChanged);
        }
        protected override void UpdateEnability() {
            this.symbolLookup.Enabled = this.Enabled;
        }
        protected override void UpdateVisibility() {
            this.symbolLookup.Visible = this.Visible;
        }
        public override void Localize() {
            base.Localize();
            this.symbolLookup.Label = BusinessLayer.loc._(this.SymbolSettingItem.Text, null, j.ll.갾겸());
        }
        public override void Dispose() {
            this.symbolLookup.Dispose();
            base.Dispose();
        }
        void OnSymbolChanged(ViewControllers.ViewController sender) {
            // The setting is updated before the change is raised, so listeners read the new
            // symbol.
            this.SymbolSettingItem.Value = this.symbolLookup.SelectedSymbol;
            this.OnValueChanged(null);
        }
    }
}
