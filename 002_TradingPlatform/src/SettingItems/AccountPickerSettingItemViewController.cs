namespace SettingItems {
    using BusinessLayer = TradingPlatform.BusinessLayer;
    using Plugins = TradingPlatform.PresentationLayer.Plugins;
    using ViewControllers = TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    /// <summary>
    /// The <see cref="AccountPickerSettingItemViewController"/> displays a single <see cref="SettingItemAccount"/> as an input selector.
    /// </summary>
    class AccountPickerSettingItemViewController : ViewControllers.SettingItemViewController {
        /// <summary>
        /// A <see cref="AccountLookupViewController"/> to edit the setting.
        /// </summary>
        public ViewControllers.AccountLookupViewController AccountLookup;
        /// <summary>
        /// Initializes the class.
        /// </summary>
        /// <param name="bindedObject">The <see cref="HtmlObject"/> that is displaying the view controller.</param>
        /// <param name="settingItem">A <see cref="SettingItem"/> object to edit.</param>
        /// <param name="parentElementId">The prefix of html element id.</param>
        public AccountPickerSettingItemViewController(
            Plugins.IHtmlBindable bindedObject,
            BusinessLayer.SettingItem settingItem,
            string parentElementId = null
        ) : base(bindedObject, settingItem, j.ll.갾겴(), parentElementId) {
            // The lookup shares this controller's element id.
            this.AccountLookup = new ViewControllers.AccountLookupViewController(bindedObject, this.ElementId);
        }
        /// <inheritdoc cref="SettingItemViewController.OnInitialize"/>
        protected override void OnInitialize() {
            base.OnInitialize();
            AccountLookup.Initialize();
        }
        /// <inheritdoc cref="SettingItemViewController.OnPopulate"/>
        protected override void OnPopulate() {
            base.OnPopulate();
            AccountLookup.Populate();
            // A value that is not an Account leaves the lookup with no selection.
            AccountLookup.SelectedAccount = SettingItem.Value as BusinessLayer.Account;
        }
        /// <inheritdoc cref="SettingItemViewController.UpdateVisibility"/>
        protected override void UpdateVisibility() {
            // The null check is there because these overrides may run before the constructor has
            // assigned AccountLookup.
            if (AccountLookup is not null) {
                AccountLookup.Visible = Visible;
            }
        }
        /// <inheritdoc cref="SettingItemViewController.UpdateEnability"/>
        protected override void UpdateEnability() {
            if (AccountLookup is not null) {
                AccountLookup.Enabled = Enabled;
            }
        }
        /// <inheritdoc cref="SettingItemViewController.SubscribeEvents"/>
        protected override void SubscribeEvents() {
            base.SubscribeEvents();
            AccountLookup.ValueChanged += OnAccountChanged;
        }
        /// <inheritdoc cref="SettingItemViewController.UnsubscribeEvents"/>
        protected override void UnsubscribeEvents() {
            base.UnsubscribeEvents();
            AccountLookup.ValueChanged -= OnAccountChanged;
        }
        void OnAccountChanged(ViewControllers.ViewController sender) {
            // The picked account, which may be null, replaces the setting value directly.
            SettingItem.Value = AccountLookup.SelectedAccount;
            OnValueChanged(null);
        }
        /// <inheritdoc cref="SettingItemViewController.Localize"/>
        public override void Localize() {
            base.Localize();
            AccountLookup.Label = BusinessLayer.loc._(SettingItem.Text, null, j.ll.갾겷());
        }
        /// <inheritdoc cref="SettingItemViewController.Dispose"/>
        public override void Dispose() {
            // The base is disposed before the lookup, so the base unsubscribe still finds
            // AccountLookup assigned.
            base.Dispose();
            AccountLookup.Dispose();
        }
    }
}
