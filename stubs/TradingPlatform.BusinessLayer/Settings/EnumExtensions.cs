// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.ComponentModel;
using System.Reflection;

namespace TradingPlatform.BusinessLayer
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The enum value's [Description], or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            string name = value.ToString();
            var field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
        }
    }
}
