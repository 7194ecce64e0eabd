// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A setting whose value is an order request (the order that a table alert places).</summary>
    public class SettingItemOrderRequestParameters : SettingItem
    {
        public SettingItemOrderRequestParameters(string name, PlaceOrderRequestParameters value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;
    }
}
