/*
 * Holds one bar's data prepared for drawing a chart series. This covers its time span in ticks,
 * its prices and volumes, its calendar parts, its hole and day-extreme flags, and optional
 * cluster, profile and volume-analysis data. The nested ClusterData and ProfileData types carry
 * those optional per-bar breakdowns.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartCashItemSeriesCacheScreenData
{
	private IHistoryItem historyItem;

	private IndicatorBarAppearance barAppearance;

	public long Time;

	public long TimeRight;

	public long BarLeftBorderTicks;

	public double Open;

	public double High;

	public double Low;

	public double Close;

	public double Volume;

	private double quoteAssetVolume;

	public double BuyVolume;

	public double SellVolume;

	public DateTime DateTime;

	public int Day;

	public int Week;

	public int Month;

	public int Year;

	public bool Hole;

	public bool isDayHigh;

	public bool isDayLow;

	public DateSeparatorType DateSeparatorType;

	public int BaseIntervalIndex;

	public IList<ClusterData> clusterData;

	public ProfileData profileData;

	public VolumeAnalysisData volumeAnalysisData;

	internal 걼.걼걺 cacheData;

	/// <summary>
	/// The footprint of the bar, built while the cluster chart is visible.
	/// </summary>
	public BarCacheItem footprintBar;

	public IHistoryItem HistoryItem
	{
		get
		{
			return historyItem;
		}
		set
		{
			historyItem = value;
		}
	}

	public IndicatorBarAppearance BarAppearance
	{
		get
		{
			return barAppearance;
		}
		set
		{
			barAppearance = value;
		}
	}

	/// <summary>
	/// A new instance counts as main session until it is told otherwise.
	/// </summary>
	public bool IsMainSession = true;

	public double QuoteAssetVolume
	{
		get
		{
			return quoteAssetVolume;
		}
		// Only code in the same assembly can set this volume.
		internal set
		{
			quoteAssetVolume = value;
		}
	}

	public override string ToString()
	{
		// The result is the bar's DateTime and its Hole flag, joined by a separator string.
		return DateTime + j.ll.걤걌() + Hole;
	}

	/// <summary>
	/// Immutable except for its three links to related delta, volume and trades ClusterData, which
	/// can be set after construction.
	/// </summary>
	public class ClusterData
	{
		public readonly Dictionary<double, double> Values;

		public readonly Dictionary<double, string> StrValues;

		public readonly HashSet<double> MaxList;

		public readonly double MinValue;

		public readonly double MaxValue;

		public readonly bool IsFiltered;

		public ClusterData ClusterDelta;

		public ClusterData ClusterVolume;

		public ClusterData ClusterTrades;

		public ClusterData(Dictionary<double, double> values, Dictionary<double, string> strValues, HashSet<double> maxList, double minValue, double maxValue, bool isFiltered)
		{
			Values = values;
			StrValues = strValues;
			MaxList = maxList;
			MinValue = minValue;
			MaxValue = maxValue;
			IsFiltered = isFiltered;
		}
	}

	/// <summary>
	/// Plain mutable container; colors is typed object, so readers must cast it to whatever type
	/// the writer stored there.
	/// </summary>
	public class ProfileData
	{
		public Dictionary<double, string> profile;

		public double maxPrice;

		public double va1;

		public double va2;

		public List<double> singles;

		public object colors;
	}
}
