/*
 * A data series that keeps a list of strings next to its numeric values.
 */
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class EvnorixChartFormattedValuesSeriesItem : ChartDataSerie
{
	public List<string> StrData;

	public EvnorixChartFormattedValuesSeriesItem()
	{
		StrData = new List<string>();
	}

	public override void UpdateDataFromSerie(ChartDataSerie serie)
	{
		base.UpdateDataFromSerie(serie);
		if (serie is EvnorixChartFormattedValuesSeriesItem evnorixChartFormattedValuesSeriesItem)
		{
			// New strings are appended like the numbers, but only when the source is the same
			// type, and its StrData must be at least as long.
			StrData.AddRange(evnorixChartFormattedValuesSeriesItem.StrData.GetRange(StrData.Count, evnorixChartFormattedValuesSeriesItem.StrData.Count - StrData.Count));
		}
	}
}
