/*
 * Model item that exposes its type as the generic value T.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model
{
    public interface IMvcModelItem<T>
    {
        T ItemType { get; }
    }
}
