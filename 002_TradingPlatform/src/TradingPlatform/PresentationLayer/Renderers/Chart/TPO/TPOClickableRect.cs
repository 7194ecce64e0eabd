namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public class TPOClickableRect
    {
    }
}
