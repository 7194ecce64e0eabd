// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How statistics over volume analysis data are gathered: per bar or per price level.</summary>
    public enum VolumeAnalysisCalculationMode
    {
        Default,
        ByBar,
        ByPriceLevel
    }
}
