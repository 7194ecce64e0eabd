namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class MvcControllerBase<T>
    {
    }
}
