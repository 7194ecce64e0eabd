namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering
{
    public class FusionSettings
    {
    }
}
