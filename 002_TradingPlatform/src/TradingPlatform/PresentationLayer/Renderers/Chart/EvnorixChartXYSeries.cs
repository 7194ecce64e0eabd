/*
 * A two-level series of x,y points that formats its own values and can find the point just before
 * a given x.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class EvnorixChartXYSeries : ChartBaseSeries, IChartLegendSeries, IChartLegend, ISeries, IChartValueFormatter
{
	public List<EvnorixXYSeriesData> data;

	public string text;

	public Color color;

	public EvnorixChartXYSeries()
	{
		text = string.Empty;
		color = Color.Pink;
		data = new List<EvnorixXYSeriesData>();
	}

	public override double GetValue(int index, int level)
	{
		// An out-of-range index or level gives 0 instead of throwing; level 0 is x and any other
		// valid level is y.
		if (index >= Count || index < 0 || level >= Length || level < 0)
		{
			return 0.0;
		}
		if (level != 0)
		{
			return data[index].y;
		}
		return data[index].x;
	}

	public override int Count => data.Count;

	public override int Length => 2;

	public override void Dispose()
	{
		base.Dispose();
		data = null;
	}

	public Color GetColor(int level)
	{
		return color;
	}

	public IChartValueFormatter Formatter => this;

	public string FormatLegend(int level, double value)
	{
		return value.ToString();
	}

	public virtual string FormatValue(int level, double value)
	{
		return value.ToString();
	}

	/// <summary>
	/// The scan expects x in ascending order and returns the last point whose x is below value.
	/// With x at 0, 10 and 20, an input of 15 gives the point at 10, and 20 also gives 10. An input
	/// of 25 gives 20. An input of 31 gives null because it is past the last x plus the last gap
	/// (30), and anything at or below 0 also gives null.
	/// </summary>
	public EvnorixXYSeriesData FindXYDataByValue(double value)
	{
		if (data.Count == 0 || value < data[0].x)
		{
			return null;
		}
		if (Count > 1 && value > data[Count - 1].x + (data[Count - 1].x - data[Count - 2].x))
		{
			return null;
		}
		EvnorixXYSeriesData result = null;
		int index = 0;
		while (index < data.Count && !(data[index].x >= value))
		{
			result = data[index];
			index++;
		}
		return result;
	}
}
