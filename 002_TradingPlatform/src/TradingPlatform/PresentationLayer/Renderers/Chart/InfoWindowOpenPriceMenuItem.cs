namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class InfoWindowOpenPriceMenuItem
    {
    }
}
