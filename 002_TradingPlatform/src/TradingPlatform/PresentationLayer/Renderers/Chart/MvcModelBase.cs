namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class MvcModelBase<T>
    {
    }
}
