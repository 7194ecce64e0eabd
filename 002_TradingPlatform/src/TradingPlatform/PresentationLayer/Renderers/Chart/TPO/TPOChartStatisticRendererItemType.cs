/*
 * Twenty-one TPO statistic items in five groups: six from TPO to RF, three activity totals, two
 * TPO directions, six range items, and four IB items.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public enum TPOChartStatisticRendererItemType
    {
        TPO,
        VAH,
        VAL,
        POC,
        MidPoint,
        RF,

        Volume,
        Delta,
        Trades,

        TPOUp,
        TPODown,

        POCCount,
        VAVolume,
        ProfileRange,
        ProfileRangeTicks,
        VARange,
        VARangeTicks,
    
        IBHigh,
        IBLow,
        IBRange,
        IBRangeTicks,
    
    }

}
