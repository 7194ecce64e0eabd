/*
 * A numeric series that acts as its own formatter.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartFormattedValuesSeries : ChartNumericSeries, IChartValueFormatter
{
	public ChartFormattedValuesSeries()
	{
		Formatter = this;
	}

	public string FormatLegend(int level, double value)
	{
		return Series[level].Name;
	}

	public virtual string FormatValue(int level, double value)
	{
		// For such an item the value is an index into StrData, so 2.0 yields StrData[2]; other
		// series print the number.
		if (Series[level] is EvnorixChartFormattedValuesSeriesItem evnorixChartFormattedValuesSeriesItem)
		{
			return evnorixChartFormattedValuesSeriesItem.StrData[(int)value];
		}
		return value.ToString();
	}
}
