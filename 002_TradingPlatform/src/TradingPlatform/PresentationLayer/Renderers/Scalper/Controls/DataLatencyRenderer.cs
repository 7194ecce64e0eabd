namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    public class DataLatencyRenderer
    {
    }
}
