namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public class ResetStrategyBase
    {
    }
}
