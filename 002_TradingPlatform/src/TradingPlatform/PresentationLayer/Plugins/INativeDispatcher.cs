/*
 * Dispatcher contract. Note that InvokeAsync returns TResult itself, not a Task.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeDispatcher
    {
        void Invoke(Action action);

        TResult InvokeAsync<TResult>(Func<TResult> callback);
    }
}
