// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The alignment of a text; its value is a NativeAlignment.
    /// </summary>
    public class SettingItemAlignment : SettingItem
    {
        public SettingItemAlignment(string name, NativeAlignment value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;
    }
}
