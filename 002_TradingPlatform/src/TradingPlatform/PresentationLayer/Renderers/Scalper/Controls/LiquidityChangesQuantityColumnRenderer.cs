namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    public class LiquidityChangesQuantityColumnRenderer
    {
    }
}
