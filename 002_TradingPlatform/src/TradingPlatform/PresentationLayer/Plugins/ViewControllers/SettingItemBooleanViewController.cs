namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a yes/no setting with a check box labelled with the setting's text.
    /// </summary>
    public class SettingItemBooleanViewController : SettingItemViewController
    {
        private const string TEMPLATE_NAME = "Setting.BooleanViewController";

        private readonly CheckBoxViewController checkBox;

        public SettingItemBooleanViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, TEMPLATE_NAME, parentId)
        {
            checkBox = new CheckBoxViewController(bindedObject, ElementId);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            checkBox.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            checkBox.Populate();
            checkBox.Checked = SettingItem.Value is bool value && value;
            Localize();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            checkBox.ValueChanged += OnInnerValueChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            checkBox.ValueChanged -= OnInnerValueChanged;
        }

        protected override void UpdateEnability() => checkBox.Enabled = Enabled;

        protected override void UpdateVisibility() => checkBox.Visible = Visible;

        public override void Localize()
        {
            base.Localize();
            checkBox.Label = (string)loc._(SettingItem.Text);
        }

        public override void Dispose()
        {
            checkBox.Dispose();
            base.Dispose();
        }

        private void OnInnerValueChanged(ViewController sender)
        {
            SettingItem.Value = checkBox.Checked;
            OnValueChanged();
        }
    }
}
