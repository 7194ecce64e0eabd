using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeAnalysisLite.Data
{
    /// <summary>
    /// Traded volume at one price level, kept apart for trades at the bid, at the ask and for the last
    /// trades, with the sides the latest trade changed.
    /// </summary>
    public class VolumeAnalysisItemData
    {
        public VolumeAnalysisLevelData Bid { get; } = new VolumeAnalysisLevelData();

        public VolumeAnalysisLevelData Ask { get; } = new VolumeAnalysisLevelData();

        public VolumeAnalysisLevelData Last { get; } = new VolumeAnalysisLevelData();

        public RecentCumulativeLevelType ChangedLevels { get; set; }
    }
}
