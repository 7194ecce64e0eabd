/*
 * Marks where a block of series data starts, by bar index and time, and whether that block is a
 * hole.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartCashItemSeriesDataBlock
{
	public int LeftIndex = -1;

	public long LeftTime;

	public bool IsHole;

	public ChartCashItemSeriesDataBlock(int index, long time)
	{
		LeftIndex = index;
		LeftTime = time;
	}
}
