using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The TPO chart panel: the chart panel on a TPOChart. The TPO chart checks its licence when
    /// its host asks; it asks at once, so without one the chart stays blocked and says so.
    /// </summary>
    internal sealed class TPOChartPanel : ChartPanel
    {
        protected override Chart CreateChart(IRenderingNativeControl control, OrderContext orderContext)
        {
            var chart = new TPOChart(control, orderContext, new FormattedValueProvider());
            chart.CheckLicense();
            return chart;
        }
    }
}
