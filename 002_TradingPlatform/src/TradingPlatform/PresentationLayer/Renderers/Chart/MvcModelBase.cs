using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Base of an MVC model: tells its views which part of it changed.
    /// </summary>
    public abstract class MvcModelBase<T> : IMvcModel<T>
    {
        public event MvcModelItemChangedHandler<T> ModelItemChanged;

        protected void OnModelItemChanged(MvcModelItemBase<T> item)
        {
            this.ModelItemChanged?.Invoke(item);
        }

        public virtual void Dispose()
        {
            this.ModelItemChanged = null;
        }
    }
}
