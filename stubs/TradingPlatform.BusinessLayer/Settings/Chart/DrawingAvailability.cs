// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// Where a drawing is shown. Current comes first: a new chart's default (its field's default
    /// value) is one of the two its settings offer, Current and All.
    /// </summary>
    public enum DrawingAvailability
    {
        Current,
        None,
        ThisChart,
        Local,
        OnlyOnThisSymbol,
        OnCurrentAndOtherSymbols,
        Global,
        All,
        AllCharts,
    }
}
