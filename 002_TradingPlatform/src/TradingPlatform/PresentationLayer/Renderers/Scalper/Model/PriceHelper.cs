namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public static class PriceHelper
    {
    }
}
