using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Main-thread renderer of the main window that keeps the chart's order parameters for the
    /// trading helpers drawn over the chart.
    /// </summary>
    public class ChartAuxiliaryRenderer : ChartBaseRenderer
    {
        public IGetOrderParameters OrderParameters { get; private set; }

        public ChartAuxiliaryRenderer(IGetOrderParameters orderParameters)
        {
            this.OrderParameters = orderParameters;
        }

        public override void Dispose()
        {
            this.OrderParameters = null;
        }
    }
}
