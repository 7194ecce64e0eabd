namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Trading
{
    public class FusionToolGroup
    {
    }
}
