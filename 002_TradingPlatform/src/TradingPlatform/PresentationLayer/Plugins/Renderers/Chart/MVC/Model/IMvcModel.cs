/*
 * Disposable model that raises an event with the changed item, typed as MvcModelItemBase.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model
{
    public interface IMvcModel<T> : IDisposable
    {
        event MvcModelItemChangedHandler<T> ModelItemChanged;
    }

    public delegate void MvcModelItemChangedHandler<T>(MvcModelItemBase<T> item);
}
