/*
 * Generic numeric setting editor for int, double or long values. T selects both the template name
 * and the converter used by the Minimum, Maximum, Increment and Value bindings, and any other T
 * gets null for both. The constructor chooses a trading-numeric child when the setting asks for
 * one. Child value changes are reported through OnValueChanged unless events are suspended, and
 * subclasses can supply their own template through the protected constructor.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class SettingItemNumberViewController<T> : SettingItemViewController where T : struct
    {
        private readonly NumericViewController settingValueViewController;

        public SettingItemNumberViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : this(bindedObject, settingItem, GetViewControllerName(), parentId)
        {
        }

        /// <summary>
        /// Protected overload that lets subclasses, such as the double-with-link controller, pass
        /// their own template name.
        /// </summary>
        protected SettingItemNumberViewController(IHtmlBindable bindedObject, SettingItem settingItem, string templateName, string parentId = null)
            : base(bindedObject, settingItem, templateName, parentId)
        {
            var numberSettingItem = settingItem as SettingItemNumber<T>;

            // A TradingNumericViewController is used only when the setting is a
            // SettingItemNumber<T> with UseTradingNumeric set to true; otherwise a plain
            // NumericViewController is used.
            this.settingValueViewController = numberSettingItem != null && numberSettingItem.UseTradingNumeric == true
                ? new TradingNumericViewController(bindedObject, ElementId)
                : new NumericViewController(bindedObject, ElementId);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.settingValueViewController.Initialize();
        }

        protected override void BindContext()
        {
            base.BindContext();

            var convertor = GetConverter();
            // LabelBinding holds the caption binding, which is localized through
            // StringToLocalizedStringConverter.
            LabelBinding = Bind(this.settingValueViewController, nameof(SettingItemViewController.Text), nameof(ViewController.Enabled))
                .WithConvertor(new StringToLocalizedStringConverter())
                .ApplyValue();

            // The limits and the step pass through the converter chosen for T, the same one used
            // for Value.
            Bind(this.settingValueViewController, nameof(NumericViewController.Minimum))
                .WithConvertor(convertor).ApplyValue();
            Bind(this.settingValueViewController, nameof(NumericViewController.Maximum))
                .WithConvertor(convertor).ApplyValue();
            Bind(this.settingValueViewController, nameof(NumericViewController.Increment))
                .WithConvertor(convertor).ApplyValue();

            // Decimal places are bound only for double, so int and long keep the spinner's own
            // setting.
            if (typeof(T) == typeof(double))
                Bind(this.settingValueViewController, nameof(NumericViewController.DecimalPlaces)).ApplyValue();

            Bind(this.settingValueViewController, nameof(NumericViewController.Dimension)).ApplyValue();
            Bind(this.settingValueViewController, nameof(ViewController.Visible)).ApplyValue();
            // The predicate returns false when the incoming value is a SettingItem while the
            // spinner has focus. The update is then skipped, so a value pushed from the setting
            // does not replace what the user is typing.
            Bind(this.settingValueViewController, nameof(NumericViewController.Value))
                .WithConvertor(convertor)
                .WithPredicate((val) => { return !((val is SettingItem) && this.settingValueViewController.IsFocused); }).ApplyValue();
            Bind(this.settingValueViewController, nameof(ViewController.Enabled)).ApplyValue();
            Bind(this.settingValueViewController, nameof(SettingItemViewController.Text)).ApplyValue();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.settingValueViewController.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.settingValueViewController.ValueChanged += SettingViewController_ValueChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.settingValueViewController.ValueChanged -= SettingViewController_ValueChanged;
        }

        private void SettingViewController_ValueChanged(ViewController sender)
        {
            // Changes made while events are suspended are not reported upward.
            if (SuspendEventsEnabled)
                return;

            this.OnValueChanged(null);
        }

        public override void Dispose()
        {
            base.Dispose();
            this.settingValueViewController.Dispose();
        }

        /// <summary>
        /// Focuses the spinner and lets editing continue from initialValue.
        /// </summary>
        public void FocusAndContinueEditing(decimal initialValue)
        {
            this.settingValueViewController.FocusAndContinueEditing(initialValue);
        }

        /// <summary>
        /// Returns null for any T other than int, double or long.
        /// </summary>
        private static string GetViewControllerName()
        {
            if (typeof(T) == typeof(int))
                return "Setting.NumericIntegerViewController.cshtml";

            if (typeof(T) == typeof(double))
                return "Setting.NumericDoubleViewController.cshtml";

            if (typeof(T) == typeof(long))
                return "Setting.NumericLongIntegerViewController.cshtml";

            return null;
        }

        /// <summary>
        /// Covers the same three types as GetViewControllerName, and any other T gets a null
        /// converter.
        /// </summary>
        private static IBindingValueConverter GetConverter()
        {
            if (typeof(T) == typeof(int))
                return new IntDecimalConverter();

            if (typeof(T) == typeof(double))
                return new DoubleDecimalConverter();

            if (typeof(T) == typeof(long))
                return new LongDecimalConverter();

            return null;
        }
    }
}
