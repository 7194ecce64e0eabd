/*
 * A price renderer for the chart preview that adds nothing to ChartMainPriceRenderer.
 */
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartPreviewPriceRenderer : ChartMainPriceRenderer
{
	public ChartPreviewPriceRenderer(Chart chart)
		: base(chart)
	{
	}
}
