using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A changed part of the chart's model.
    /// </summary>
    public class ChartModelItem : MvcModelItemBase<ModelDataType>
    {
        public ChartModelItem(ModelDataType itemType) : base(itemType)
        {
        }
    }
}
