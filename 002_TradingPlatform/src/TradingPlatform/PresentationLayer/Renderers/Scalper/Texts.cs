namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    public static class Texts
    {
    }
}
