namespace TradingPlatform.PresentationLayer.Plugins.RecentCumulativeLevels
{
    public class RecentCumulativeLevelItem
    {
    }
}
