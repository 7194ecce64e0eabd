namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    public class EdgeColumnRenderer
    {
    }
}
