/*
 * A chart series made of several ChartDataSerie levels that share one index axis. A value is read
 * as series[level][index], and the default formatter stays in place until it is replaced.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumericSeries : ChartBaseSeries, IChartLegendSeries, IChartLegend, ISeries
{
	private List<ChartDataSerie> series;

	protected IChartValueFormatter formatter;

	public List<ChartDataSerie> Series => series;

	public ChartDataSerie this[int level]
	{
		get
		{
			return series[level];
		}
		set
		{
			series[level] = value;
		}
	}

	public IChartValueFormatter Formatter
	{
		get
		{
			return formatter;
		}
		set
		{
			formatter = value;
		}
	}

	public ChartNumericSeries()
	{
		series = new List<ChartDataSerie>(1);
		formatter = new ChartValueFormatterDefault();
	}

	public override void Dispose()
	{
		series.Clear();
		formatter = null;
	}

	public override int Count
	{
		get
		{
			// Count comes from the first level, so every level is expected to be the same length;
			// with no levels the count is zero.
			if (series.Count != 0)
			{
				return series[0].Data.Count;
			}
			return 0;
		}
	}

	/// <summary>
	/// Length counts levels, not points.
	/// </summary>
	public override int Length => series.Count;

	public override double GetValue(int index, int level)
	{
		return series[level][index];
	}

	public virtual Color GetColor(int level)
	{
		return series[level].Color;
	}

	public virtual string GetName(int level)
	{
		return Series[level].Name;
	}
}
