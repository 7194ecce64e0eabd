/*
 * Shows a setting as a read-only label: the text of its value when that text is non-empty,
 * otherwise the setting's caption. Bindings keep the label in step with the setting's Text and
 * Value through SettingItemToStringConverter. Localize puts the value text back after the base
 * localization step has run.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    class SettingItemTextViewController : TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewController
    {
        private readonly TradingPlatform.PresentationLayer.Plugins.ViewControllers.LabelViewController labelViewController;

        public SettingItemTextViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, "Setting.TextViewController.cshtml", parentId)
        {
            labelViewController = new TradingPlatform.PresentationLayer.Plugins.ViewControllers.LabelViewController(bindedObject, ElementId);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            labelViewController.Initialize();
        }

        protected override void BindContext()
        {
            base.BindContext();
            // LabelBinding holds the caption binding, which is localized through
            // StringToLocalizedStringConverter.
            LabelBinding = Bind(labelViewController, nameof(SettingItemViewController.Text), nameof(SettingItem.Text))
                .WithConvertor(new StringToLocalizedStringConverter())
                .ApplyValue();
            Bind(labelViewController, nameof(SettingItem.Text))
                .WithConvertor(new SettingItemToStringConverter())
                .ApplyValue();
            // This second binding also watches Value, so a changed value is turned into label text
            // by the same converter.
            Bind(labelViewController, nameof(SettingItem.Text), nameof(SettingItem.Value))
                .WithConvertor(new SettingItemToStringConverter())
                .ApplyValue();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            labelViewController.Populate();
            // A null value, or one whose ToString() is empty, falls back to the caption; a value
            // of 5, for example, shows "5".
            labelViewController.Text = string.IsNullOrEmpty(SettingItem.Value?.ToString())
                ? SettingItem.Text
                : SettingItem.Value.ToString();
        }

        public override void Localize()
        {
            base.Localize();
            // The label binding puts the localized caption back; a value, where there is one, is
            // shown in its place again.
            if (!string.IsNullOrEmpty(SettingItem.Value?.ToString()))
                labelViewController.Text = SettingItem.Value.ToString();
        }
    }
}
