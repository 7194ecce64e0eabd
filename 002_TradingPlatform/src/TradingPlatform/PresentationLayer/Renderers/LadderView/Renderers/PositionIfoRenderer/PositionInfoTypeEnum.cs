/*
 * Ten position info types, with None at zero; LongQTY, ShortQTY and LiquidationPrice have no
 * matching PositionInfoActionEnum member, and PLByTicks is 2 here but 3 there.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer
{
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum PositionInfoTypeEnum
    {
        None,
        PLByCurrency,
        PLByTicks,
        AverageOpenPrice,
        BreakEven,
        NetQTY,
        LongShortQty,
        LongQTY,
        ShortQTY,
        LiquidationPrice
    }
}
