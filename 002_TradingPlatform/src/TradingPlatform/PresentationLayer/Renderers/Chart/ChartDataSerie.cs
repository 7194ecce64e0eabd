/*
 * A named, coloured list of doubles that forms one series level, with an indexer over its data and
 * a way to append another series' newer values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartDataSerie
{
	protected string name;

	private Color color;

	protected List<double> data;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public Color Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	public List<double> Data => data;

	public double this[int index]
	{
		get
		{
			return data[index];
		}
		set
		{
			data[index] = value;
		}
	}

	public ChartDataSerie()
	{
		name = j.ll.걁();
		data = new List<double>();
	}

	public ChartDataSerie(string name, double value)
	{
		this.name = name;
		// The colour comes from the instance's hash code, and the product's four bytes become
		// alpha, red, green and blue.
		color = Color.FromArgb(123413124 * GetHashCode() * 75100);
		data = new List<double>();
		data.Add(value);
	}

	public ChartDataSerie(string name, Color color)
	{
		this.name = name;
		this.color = color;
		data = new List<double>();
	}

	public ChartDataSerie(string name, Color color, IEnumerable<double> values)
		: this(name, color)
	{
		data.AddRange(values);
	}

	public virtual void UpdateDataFromSerie(ChartDataSerie serie)
	{
		// Appends only the items past this series' own count. For example, 3 items here and 5
		// there appends items 3 and 4; the other series must not be shorter, or GetRange throws.
		Data.AddRange(serie.Data.GetRange(Data.Count, serie.Data.Count - Data.Count));
	}
}
