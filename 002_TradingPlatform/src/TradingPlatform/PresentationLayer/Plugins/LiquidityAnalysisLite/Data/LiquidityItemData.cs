namespace TradingPlatform.PresentationLayer.Plugins.LiquidityAnalysisLite.Data
{
    public class LiquidityItemData
    {
    }
}
