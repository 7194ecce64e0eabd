// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class SettingItemString : SettingItem
    {
        public SettingItemString(string name, string value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.SmallString;

        /// <summary>
        /// The value is taken on each key stroke, not when the editor is left.
        /// </summary>
        public bool ApplyOnEachInput { get; set; }

        protected override object CoerceValue(object value) => value?.ToString();
    }
}
