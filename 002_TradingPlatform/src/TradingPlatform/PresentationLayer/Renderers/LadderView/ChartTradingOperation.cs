/*
 * Twenty-two visual trading operations: placing, moving and cancelling orders, closing positions,
 * and placing, modifying or removing SL and TP; None comes first, so zero is no operation.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public enum ChartTradingOperation
    {
        None,
        PlaceNewOrder,
        CancelOrder,
        CancelOrdersAccount,
        CancelOrdersSymbol,
        ChangeToMarket,
        MoveOrder,
        ModifyOrderPosition,
        ClosePosition,
        CloseAllPosition,
        RollbackPosition,
        PlaceSL,
        PlaceTP,
        ModifySL,
        ModifyTP,
        RemoveSL,
        RemoveTP,
        ActionButton,
        BreakevenPoint,
        CloseFewOrders,
        CloseFewPositions,
        MoveStopLimitLimitPrice
    }
}
