/*
 * Converts between enum values and ComboItem. A ComboItem yields its Value, an Enum becomes a
 * ComboItem titled by its GetDescription text with the enum as its Value, and any other input
 * fails with a null result.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class EnumToComboItemConverter : IBindingValueConverter
    {
        public bool TryConvert(object value, Type valueType, IBindableEntity source, out object convertedValue)
        {
            convertedValue = null;
            if (value is ComboItem)
            {
                convertedValue = ((ComboItem)value).Value;
                return true;
            }
            if (!(value is Enum enumVal))
                return false;
            convertedValue = new ComboItem((enumVal.GetDescription()), enumVal);
            return true;
        }
    }
}
