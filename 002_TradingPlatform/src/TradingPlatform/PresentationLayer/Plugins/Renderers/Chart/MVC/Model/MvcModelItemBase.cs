namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model
{
    public class MvcModelItemBase<T>
    {
    }
}
