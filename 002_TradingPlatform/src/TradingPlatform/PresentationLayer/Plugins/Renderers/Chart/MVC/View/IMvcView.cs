/*
 * View that is notified with the model item that changed.
 */
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View
{
    public interface IMvcView<T>
    {
        void ModelItemChanged(IMvcModelItem<T> item);
    }
}
