namespace TradingPlatform.PresentationLayer.Plugins.LiquidityAnalysisLite.Data
{
    public enum ScalperModelColorsType
    {
    }
}
