// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.DataBinding
{
    /// <summary>
    /// Converts a value on its way through a binding. source is the entity the value is read
    /// from; valueType is the type of the property it goes to. False leaves the other side as it is.
    /// </summary>
    public interface IBindingValueConverter
    {
        bool TryConvert(object value, Type valueType, IBindableEntity source, out object convertedValue);
    }
}
