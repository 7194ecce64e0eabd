namespace TradingPlatform.PresentationLayer.Renderers.Internals
{
    public class BarMarkInfo
    {
    }
}
