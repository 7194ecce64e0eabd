/*
 * Command for the chart MVC, carrying the typed model item it acts on.
 */
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Controller
{
    public interface IMvcCommand<T>
    {
        IMvcModelItem<T> ModelItem { get; }
    }
}
