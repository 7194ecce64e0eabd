/*
 * A data block pinned to index zero and time zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartCashItemSeriesPaddingDataBlock : ChartCashItemSeriesDataBlock
{
	public ChartCashItemSeriesPaddingDataBlock()
		: base(0, 0L)
	{
	}
}
