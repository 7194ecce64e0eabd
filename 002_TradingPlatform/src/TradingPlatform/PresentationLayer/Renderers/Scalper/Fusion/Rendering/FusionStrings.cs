namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering
{
    public static class FusionStrings
    {
    }
}
