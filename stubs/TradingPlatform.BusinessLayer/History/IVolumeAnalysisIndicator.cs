// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>An indicator that works on the chart's volume analysis.</summary>
    public interface IVolumeAnalysisIndicator
    {
        /// <summary>Whether it needs the volumes by price level (else the bar totals do).</summary>
        bool IsRequirePriceLevelsCalculation { get; }

        /// <summary>Called when the volume analysis of the chart's history has completed.</summary>
        void VolumeAnalysisData_Loaded();
    }
}
