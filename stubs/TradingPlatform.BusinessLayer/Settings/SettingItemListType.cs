// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The kind of a table action, stored as an integer setting.</summary>
    public enum SettingItemListType
    {
        Default,
        ThisSymbol,
        Side,
        PlaceOrder,
        Flatten,
        ClosePositivePositions,
        Message,
        ToTelegram,
        ColoringCell,
        ColoringRow,
    }
}
