// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A request for a chart's history (ForceReload and CancellationToken as any history request).</summary>
    public class LoadHistoryParameter : HistoryRequestParameters
    {
    }
}
