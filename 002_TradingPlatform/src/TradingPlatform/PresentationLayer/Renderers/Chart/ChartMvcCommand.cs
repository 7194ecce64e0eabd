using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Controller;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Asks the chart's controller to set one part of the model; by default the chart reloads
    /// afterwards.
    /// </summary>
    public class ChartMvcCommand : IMvcCommand<ModelDataType>
    {
        public IMvcModelItem<ModelDataType> ModelItem { get; }

        public bool NeedRefreshChart { get; set; } = true;

        public ChartMvcCommand(ModelDataType itemType)
        {
            this.ModelItem = new ChartModelItem(itemType);
        }
    }
}
