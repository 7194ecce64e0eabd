namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    public class OrderParametersRenderer
    {
    }
}
