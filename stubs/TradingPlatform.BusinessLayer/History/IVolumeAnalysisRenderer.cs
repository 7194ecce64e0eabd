// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Marks a chart renderer that draws volume analysis data.</summary>
    public interface IVolumeAnalysisRenderer
    {
    }
}
