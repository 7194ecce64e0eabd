// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A time zone offered for choice, marked when the user keeps it among the favourites.
    /// </summary>
    public class SettingItemTimeZone : SettingItem
    {
        public SettingItemTimeZone(string name, TimeZone value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.TimeZone;

        public bool IsFavorite { get; set; }
    }
}
