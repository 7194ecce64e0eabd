namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model
{
    /// <summary>
    /// A part of an MVC model, named by its item type; the model raises it when that part changes.
    /// </summary>
    public class MvcModelItemBase<T> : IMvcModelItem<T>
    {
        public T ItemType { get; }

        public MvcModelItemBase(T itemType)
        {
            this.ItemType = itemType;
        }
    }
}
