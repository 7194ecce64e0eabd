namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DOMSurface
    {
    }
}
