namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using TradingPlatform.BusinessLayer.DataBinding;
    /// <summary>
    /// Binds an int setting to a decimal editor: the value goes to the editor as decimal and back as int.
    /// </summary>
    public class IntDecimalConverter : IBindingValueConverter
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
                    convertedValue = Convert.ToInt32(value);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }
    }
}
