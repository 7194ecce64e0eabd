namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using TradingPlatform.BusinessLayer.DataBinding;
    /// <summary>
    /// Binds a long setting to a decimal editor: the value goes to the editor as decimal and back as long.
    /// </summary>
    public class LongDecimalConverter : IBindingValueConverter
    {
        public bool TryConvert(object value, Type valueType, IBindableEntity source, out object convertedValue)
        {
            convertedValue = null;
            if (value == null)
                return false;

            try
            {
                if (valueType == typeof(decimal))
                    convertedValue = Convert.ToDecimal(value);
                else
                    convertedValue = Convert.ToInt64(value);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }
    }
}
