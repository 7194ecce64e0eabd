/*
 * Holds one footprint rectangle's time span, price bounds, slice type, finished flag and imbalance
 * coloring index.
 */
using TradingPlatform.BusinessLayer;

namespace BotTraderUltra.FootprintIndicator.DataStructures;

internal class FootprintRectangle
{
	public HistoricalItemCandleSlice.HistoricalCandleSliceType Type { get; set; }
	public bool IsFinished { get; set; }
	public long LeftTime { get; set; }
	public long RightTime { get; set; }
	public double TopPrice { get; set; }
	public double BottomPrice { get; set; }
	public int ImbalanceColoringIndex { get; internal set; }

	public FootprintRectangle()
	{
		// The default edges span every long value, so the rectangle is unbounded in time until its
		// edges are set.
		LeftTime = long.MinValue;
		RightTime = long.MaxValue;
		IsFinished = false;
	}
}
