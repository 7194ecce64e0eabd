// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A list's kind, stored as an integer setting: of a trading action's symbols (Default: all,
    /// ThisSymbol: the one chosen), and of a table action, whose kind is its action code
    /// (TableAlertActionCodes), the number the alert editor and the table create the action by.
    /// </summary>
    public enum SettingItemListType
    {
        Default,
        ThisSymbol,
        Side = 21,
        PlaceOrder = 6,
        Flatten = 17,
        ClosePositivePositions = 19,
        Message = 1,
        ToTelegram = 10,
        ColoringCell = 4,
        ColoringRow = 9,
    }
}
