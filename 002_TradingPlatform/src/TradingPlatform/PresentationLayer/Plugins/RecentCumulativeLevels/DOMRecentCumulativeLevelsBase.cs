namespace TradingPlatform.PresentationLayer.Plugins.RecentCumulativeLevels
{
    public class DOMRecentCumulativeLevelsBase
    {
    }
}
