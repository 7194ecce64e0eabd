/*
 * A list of screen bars that also carries the lowest low and the highest high.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartCashItemSeriesCacheScreenDataStorage : List<ChartCashItemSeriesCacheScreenData>
{
	public double MinLow;

	public double MaxHigh;

	public ChartCashItemSeriesCacheScreenDataStorage()
	{
		// These start values are chosen so that any real low is below double.MaxValue and any real
		// high is above double.MinValue.
		MinLow = double.MaxValue;
		MaxHigh = double.MinValue;
	}
}
