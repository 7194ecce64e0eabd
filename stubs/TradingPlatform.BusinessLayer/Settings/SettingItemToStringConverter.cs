// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Drawing;
using System.Globalization;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Shows a setting's value as text: a select item by its text, a colour by its name, a number
    /// or a date as the current culture writes it. Text coming back from the view is not taken.
    /// </summary>
    public class SettingItemToStringConverter : IBindingValueConverter
    {
        public bool TryConvert(object value, Type valueType, IBindableEntity source, out object convertedValue)
        {
            convertedValue = null;
            if (!(source is SettingItem))
                return false;
            switch (value)
            {
                case null:
                    convertedValue = string.Empty;
                    break;
                case SelectItem item:
                    convertedValue = loc._(item.Text);
                    break;
                case Color color:
                    convertedValue = color.IsNamedColor ? color.Name : $"#{color.ToArgb():X8}";
                    break;
                case IFormattable formattable:
                    convertedValue = formattable.ToString(null, CultureInfo.CurrentCulture);
                    break;
                default:
                    convertedValue = value.ToString();
                    break;
            }
            return true;
        }
    }
}
