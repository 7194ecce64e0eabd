/*
 * Keeps a condition's text together with its parsed numeric and date forms, which UpdateValues
 * refreshes together.
 */
using System;
using System.Globalization;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class ConditionObject
    {
        public string value = string.Empty;
        public double doubleValue;
        public int intValue;
        public long longValue;
        public DateTime dateTimeValue;
        public object objectValue;

        public void UpdateValues()
        {
            // Any exception is swallowed, keeping the fields already set and leaving the later
            // ones unchanged.
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Lowercasing runs first, so every parsed form and every later text comparison
                    // sees the lowercase text.
                    value = value.ToLower();
                }
                if (!string.IsNullOrEmpty(value))
                {
                    doubleValue = value.ParseDouble(false);
                }
                else
                {
                    // Empty or null text gives 0 for double, int and long; a failed int or long
                    // TryParse, for example on "abc", also leaves 0.
                    doubleValue = 0;
                }
                if (!string.IsNullOrEmpty(value))
                {
                    int.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out intValue);
                }
                else
                {
                    intValue = 0;
                }
                if (!string.IsNullOrEmpty(value))
                {
                    long.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out longValue);
                }
                else
                {
                    longValue = 0;
                }
                // Null, empty or unparsable text leaves DateTime.MinValue, since TryParse then
                // sets its default.
                DateTime.TryParse(value, out dateTimeValue);
            }
            catch
            {
            }
        }

        public override string ToString()
        {
            return value;
        }
    }
}
