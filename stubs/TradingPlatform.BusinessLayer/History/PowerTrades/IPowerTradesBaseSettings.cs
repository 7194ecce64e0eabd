// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.PowerTrades
{
    /// <summary>The settings that decide which bursts of trades count as power trades.</summary>
    public interface IPowerTradesBaseSettings
    {
        double MinTradeVolume { get; set; }

        double MaxTradeVolume { get; set; }

        int MinZoneHeight { get; set; }

        int MaxZoneHeight { get; set; }

        double DeltaFilter { get; set; }

        double BasisRatioFilter { get; set; }

        double BasisVolumeInterval { get; set; }
    }
}
