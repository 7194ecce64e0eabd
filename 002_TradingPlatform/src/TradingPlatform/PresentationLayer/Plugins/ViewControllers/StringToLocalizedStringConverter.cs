/*
 * Turns a bound string key into its text in the current language through loc._ for display; values
 * that are not strings come back unchanged.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.DataBinding;
    /// <summary>
    /// Shows a text key (a setting's name ...) in the current language.
    /// </summary>
    public class StringToLocalizedStringConverter : IBindingValueConverter
    {
        public bool TryConvert(object value, Type valueType, IBindableEntity source, out object convertedValue)
        {
            if (value is string key)
            {
                convertedValue = loc._(key);
                return true;
            }

            convertedValue = value;
            // Null still counts as converted, while any other non-string value, such as a number,
            // reports failure.
            return value == null;
        }
    }
}
