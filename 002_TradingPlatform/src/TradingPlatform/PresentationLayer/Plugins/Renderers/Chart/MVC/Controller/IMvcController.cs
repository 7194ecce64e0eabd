/*
 * Controller that executes a typed command, passing along an untyped value.
 */
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Controller
{
    public interface IMvcController<T>
    {
        void ExecuteCommand(IMvcCommand<T> command, object value);
    }
}
