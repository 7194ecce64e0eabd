// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see the README's Stand-ins section).
using System;
using TradingPlatform.PresentationLayer;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A date (and time) setting, picked between MinDate and MaxDate in the picker's Format.
    /// </summary>
    public class SettingItemDateTime : SettingItem
    {
        public SettingItemDateTime(string name, DateTime value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.DateTime;

        public DatePickerFormat Format { get; set; }

        public DateTime MinDate { get; set; } = DateTime.MinValue;

        public DateTime MaxDate { get; set; } = DateTime.MaxValue;
    }
}
