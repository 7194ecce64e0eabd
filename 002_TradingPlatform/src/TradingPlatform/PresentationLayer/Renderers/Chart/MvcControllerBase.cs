using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Controller;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Base of an MVC controller: applies commands to its model; the subclass sets the value.
    /// </summary>
    public abstract class MvcControllerBase<T> : IMvcController<T>
    {
        public void ExecuteCommand(IMvcCommand<T> command, object value)
        {
            if (command?.ModelItem == null)
                return;

            this.ExecuteCommandInner(command, value);
        }

        protected abstract void ExecuteCommandInner(IMvcCommand<T> command, object value);

        public virtual void Dispose()
        {
        }
    }
}
