/*
 * Alert action codes for tables, each with Description display text. Numbering starts at
 * MessageAction = 1 and rises by one per member, so SoundAction is 2, CancelAllOrdersAction is 11
 * and ClosePositionBySymbol is 24. No member is zero. Inserting a member anywhere but the end
 * shifts every later code by one.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum TableAlertActionCodes
    {
        /// <summary>
        /// The explicit 1 here sets the base for every implicit value that follows.
        /// </summary>
        [Description("Message")]
        MessageAction = 1,
        [Description("Sound")]
        SoundAction,
        [Description("Email")]
        EmailAction,
        [Description("Coloring cell")]
        ColoringCellAction,
        [Description("Hiding")]
        HidingAction,
        [Description("Place order")]
        PlaceOrderAction,
        [Description("Cancel order")]
        CancelOrderAction,
        [Description("Close position")]
        ClosePositionAction,
        [Description("Coloring row")]
        ColoringRow,
        [Description("Telegram message")]
        TelegramMessageAction,
        [Description("Cancel orders")]
        CancelAllOrdersAction,
        [Description("Cancel buy orders")]
        CancelBuyOrdersAction,
        [Description("Cancel sell orders")]
        CancelSellOrdersAction,
        [Description("Cancel limits")]
        CancelLimitOrdersAction,
        [Description("Cancel stops")]
        CancelStopOrdersAction,
        /// <summary>
        /// Counting on from MessageAction, CloseAllPositions is 16 and Flatten is 17.
        /// </summary>
        [Description("Close all positions")]
        CloseAllPositions,
        [Description("Flatten")]
        Flatten,
        [Description("Close negative positions")]
        CloseNegativePositionsAction,
        [Description("Close positive positions")]
        ClosePositivePositionsAction,
        [Description("Close long positions")]
        CloseLongPositionsAction,
        [Description("Close short positions")]
        CloseShortPositionsAction,
        [Description("Place Buy Market order")]
        PlaceBuyMarkerOrder,
        [Description("Place Sell Market order")]
        PlaceSellMarkerOrder,
        /// <summary>
        /// Last member, at 24; a new code added after it takes 25.
        /// </summary>
        [Description("Close position by symbol")]
        ClosePositionBySymbol

    }
}
