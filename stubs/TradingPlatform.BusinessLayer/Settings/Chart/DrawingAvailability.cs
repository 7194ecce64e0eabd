// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// Where a drawing is shown: on its chart alone, or on every chart of its symbol. The platform
    /// names each of the two scopes several ways, so the names of one scope are one value. Current
    /// comes first: a new chart's default (its field's default value) is one of the two its
    /// settings offer, Current and All.
    /// </summary>
    public enum DrawingAvailability
    {
        Current,
        None = Current,
        ThisChart = Current,
        Local = Current,
        OnCurrentAndOtherSymbols = Current,
        All,
        AllCharts = All,
        Global = All,
        OnlyOnThisSymbol = All,
    }
}
