/*
 * Binds a SettingItem holding an Account to an account lookup nested under this controller's
 * element. Populate copies the setting's value into the lookup and sets its label. A change in the
 * lookup writes the selection back to the setting and raises the base value-changed notification.
 * Enabled and Visible are passed straight through to the lookup.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits an account setting with an account lookup labelled with the setting's text.
    /// </summary>
    public class SettingItemAccountViewController : SettingItemViewController
    {
        private const string TEMPLATE_NAME = "Setting.AccountViewController";

        private readonly AccountLookupViewController accountLookup;

        public SettingItemAccountViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, TEMPLATE_NAME, parentId)
        {
            // The lookup takes this controller's ElementId as its parent, so it sits inside this
            // setting's element.
            accountLookup = new AccountLookupViewController(bindedObject, ElementId);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            accountLookup.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            accountLookup.Populate();
            // A value that is not an Account reaches the lookup as null, because the as cast
            // yields null.
            accountLookup.SelectedAccount = SettingItem.Value as Account;
            // Runs after every populate, so the label is set from the setting's text each time.
            Localize();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            accountLookup.ValueChanged += OnInnerValueChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            accountLookup.ValueChanged -= OnInnerValueChanged;
        }

        protected override void UpdateEnability() => accountLookup.Enabled = Enabled;

        protected override void UpdateVisibility() => accountLookup.Visible = Visible;

        public override void Localize()
        {
            base.Localize();
            accountLookup.Label = loc._(SettingItem.Text);
        }

        public override void Dispose()
        {
            accountLookup.Dispose();
            base.Dispose();
        }

        private void OnInnerValueChanged(ViewController sender)
        {
            // Written before OnValueChanged, so listeners read the new account from
            // SettingItem.Value.
            SettingItem.Value = accountLookup.SelectedAccount;
            OnValueChanged();
        }
    }
}
