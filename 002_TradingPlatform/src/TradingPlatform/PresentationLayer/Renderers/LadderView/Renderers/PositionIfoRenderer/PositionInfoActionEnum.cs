/*
 * Six position info actions named after info types; their numbers do not match the
 * PositionInfoTypeEnum values.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer
{
    public enum PositionInfoActionEnum
    {
        ChangeToPLByCurrency,
        ChangeToAverageOpenPrice,
        ChangeToBreakEven,
        ChangeToPLByTicks,
        ChangeToNetQTY,
        ChangeLongShortQty,
    }
}
