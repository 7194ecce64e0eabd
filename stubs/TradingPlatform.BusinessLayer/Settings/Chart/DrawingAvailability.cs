// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>Where a drawing is shown.</summary>
    public enum DrawingAvailability
    {
        None,
        Current,
        ThisChart,
        Local,
        OnlyOnThisSymbol,
        OnCurrentAndOtherSymbols,
        Global,
        All,
        AllCharts,
    }
}
