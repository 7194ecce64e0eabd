/*
 * Builds a per-bar cache of volume-analysis price levels for the cluster chart. The constructor
 * copies each price level into a sorted map and, in one pass, records the largest values of the
 * two configured data sources and the range of the background-colouring field. A second pass over
 * the same levels uses those maxima to flag which prices hold the peak value. Those flags go into
 * two maps: one for the first source and one for the second. A small companion class holds three
 * flags and two coordinate pairs for a bar's delta border.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Holds the cached maxima and minima, a price-sorted copy of the levels, and the peak-cell
	/// flags for one bar. All of these are filled in once, by the constructor.
	/// </summary>
	class VolumeAnalysisDataCacheBarData
	{
		public double MaxValue;
		public double MinValue;
		public double MaxBarBackValue;
		public double MinBarDeltaValue;
		public double MaxBarValueVolumeOrTicks;
		public double MaxBarDeltaValue;
		public Symbol CurrentSymbol;
		private readonly VolumeAnalysisData vaData;
		private long tick;
		public VolumeAnalysisData VolumeAnalysisData
		{
			get
			{
				return vaData;
			}
		}
		public long UtcTimeTicks
		{
			get
			{
				return tick;
			}
			internal set
			{
				tick = value;
			}
		}

		/// <summary>
		/// Keyed by price and ordered ascending by the SortedDictionary. The constructor adds every
		/// entry from the source's PriceLevels.
		/// </summary>
		public SortedDictionary<double, VolumeAnalysisItem> PriceLevelsWithCustomStep = new SortedDictionary<double, VolumeAnalysisItem>();

		/// <summary>
		/// Holds the prices whose first-source value equals MaxBarValueVolumeOrTicks. Only true is
		/// ever stored, so only key presence matters.
		/// </summary>
		public Dictionary<double, bool> s_HCell = new Dictionary<double, bool>();

		public Dictionary<double, bool> s_VCell = new Dictionary<double, bool>();
		/// <summary>
		/// The two passes must run in this order, because the second pass compares each level
		/// against maxima that are only final once the first pass has finished.
		/// </summary>
		public VolumeAnalysisDataCacheBarData(VolumeAnalysisData _VolumeAnalysisData, ClusterChartRenderer _Settings)
		{
			vaData = _VolumeAnalysisData;

			// Both fields get the same value in every branch. So MaxValue/MinValue and
			// MaxBarBackValue/MinBarDeltaValue follow the same field. Any other background mode
			// keeps VolumeOrTicks.
			VolumeAnalysisField BackMaxValueField = VolumeAnalysisField.VolumeOrTicks;
			VolumeAnalysisField BackMinValueField = VolumeAnalysisField.VolumeOrTicks;

			switch (_Settings.BackGround)
			{
				case ClusterChartRendererBackGround.ColoringByVolume:
					BackMaxValueField = VolumeAnalysisField.VolumeOrTicks;
					BackMinValueField = VolumeAnalysisField.VolumeOrTicks;
					break;
				case ClusterChartRendererBackGround.ColoringByTrades:
					BackMaxValueField = VolumeAnalysisField.TradesCount;
					BackMinValueField = VolumeAnalysisField.TradesCount;
					break;
				case ClusterChartRendererBackGround.ColoringByDelta:
					BackMaxValueField = VolumeAnalysisField.VolumeDelta;
					BackMinValueField = VolumeAnalysisField.VolumeDelta;
					break;
			}

			// These are sentinels, so the first compared value always replaces them. If there are
			// no price levels, or the background is None for the range fields, they stay at
			// double.MinValue/double.MaxValue.
			this.MaxValue = Double.MinValue;
			this.MinValue = double.MaxValue;
			this.MaxBarBackValue = double.MinValue;
			this.MinBarDeltaValue = double.MaxValue;
			this.MaxBarValueVolumeOrTicks = double.MinValue;
			this.MaxBarDeltaValue = double.MinValue;

			foreach (KeyValuePair<double, VolumeAnalysisItem> kv in _VolumeAnalysisData.PriceLevels)
			{
				PriceLevelsWithCustomStep.Add(kv.Key, kv.Value);
				double value;
				// In imbalance view with Sum, one combined value feeds both maxima. With levels
				// whose sums are 5 and 12, both MaxBarValueVolumeOrTicks and MaxBarDeltaValue
				// become 12.
				if (_Settings.DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView && _Settings.ImbalancePOCType == ImbalancePOCType.Sum)
				{
					value = kv.Value.GetValue(_Settings.DataSource1) + kv.Value.GetValue(_Settings.DataSource2);
					if (value > MaxBarValueVolumeOrTicks)
					{
						MaxBarValueVolumeOrTicks = value;
						MaxBarDeltaValue = value;
					}
				}
				else
				{
					value = kv.Value.GetValue(_Settings.DataSource1);

					// Delta sources are ranked by magnitude. With values -50 and 40, the maximum
					// stored is 50.
					if (_Settings.DataSource1 == VolumeAnalysisField.VolumeDelta || _Settings.DataSource1 == VolumeAnalysisField.VolumeCumulativeDelta)
					{
						if (Math.Abs(value) > MaxBarValueVolumeOrTicks)
							MaxBarValueVolumeOrTicks = Math.Abs(value);
					}
					else if (value > MaxBarValueVolumeOrTicks)
						MaxBarValueVolumeOrTicks = value;


					value = kv.Value.GetValue(_Settings.DataSource2);

					if (_Settings.DataSource2 == VolumeAnalysisField.VolumeDelta || _Settings.DataSource2 == VolumeAnalysisField.VolumeCumulativeDelta)
					{
						if (Math.Abs(value) > MaxBarDeltaValue)
							MaxBarDeltaValue = Math.Abs(value);
					}
					else if (value > MaxBarDeltaValue)
						MaxBarDeltaValue = value;
				}

				// The colouring range is collected only when a background mode is set.
				if (_Settings.BackGround != ClusterChartRendererBackGround.None)
				{
					value = kv.Value.GetValue(BackMaxValueField);
					if (value > MaxValue)
						MaxValue = value;
					if (value < MinValue)
						MinValue = value;
					value = kv.Value.GetValue(BackMinValueField);
					if (value > MaxBarBackValue)
						MaxBarBackValue = value;
					if (value < MinBarDeltaValue)
						MinBarDeltaValue = value;
				}
			}
			// This pass marks every level that ties the maximum, so several prices can be flagged.
			// With first-source values 10, 30, 30, both levels at 30 enter s_HCell.
			foreach (KeyValuePair<double, VolumeAnalysisItem> kv in _VolumeAnalysisData.PriceLevels)
			{
				if (_Settings.DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView && _Settings.ImbalancePOCType == ImbalancePOCType.Sum)
				{
					var mv = kv.Value.GetValue(_Settings.DataSource1) + kv.Value.GetValue(_Settings.DataSource2);

					// The mv != 0 check stops every level being marked as a peak when all sums are
					// zero.
					if (mv == MaxBarValueVolumeOrTicks && mv != 0)
					{
						s_HCell.Add(kv.Key, true);
						s_VCell.Add(kv.Key, true);
					}
				}
				else
				{
					var m_Value = kv.Value.GetValue(_Settings.DataSource1);
					if (_Settings.DataSource1 == VolumeAnalysisField.VolumeDelta || _Settings.DataSource1 == VolumeAnalysisField.VolumeCumulativeDelta)
					{
						// The absolute value matches how the maximum was taken in the first pass.
						// So a level holding -50 is flagged when the maximum is 50.
						if (Math.Abs(m_Value) == MaxBarValueVolumeOrTicks)
							s_HCell.Add(kv.Key, true);
					}
					else if (m_Value == MaxBarValueVolumeOrTicks && m_Value != 0)
						s_HCell.Add(kv.Key, true);

					m_Value = kv.Value.GetValue(_Settings.DataSource2);
					if (_Settings.DataSource2 == VolumeAnalysisField.VolumeDelta || _Settings.DataSource2 == VolumeAnalysisField.VolumeCumulativeDelta)
					{
						if (Math.Abs(m_Value) == MaxBarDeltaValue)
							s_VCell.Add(kv.Key, true);
					}
					else if (m_Value == MaxBarDeltaValue && m_Value != 0)
						s_VCell.Add(kv.Key, true);
				}
			}
		}

	}

	/// <summary>
	/// Plain holder for three bar flags and two coordinate pairs. The code here sets none of them
	/// besides their defaults.
	/// </summary>
	class VolumeAnalysisDataCacheBarDeltaBorder
	{
		private bool hFallenBar = false;
		private bool hGownBar = false;
		private bool hWickBar = false;
		private float m_x = 0;
		private float m_y = 0;
		private float m_x1 = 0;
		private float m_y1 = 0;

		public bool FallenBar
		{
			get
			{
				return hFallenBar;
			}
			set
			{
				hFallenBar = value;
			}
		}
		public bool GownBar
		{
			get
			{
				return hGownBar;
			}
			set
			{
				hGownBar = value;
			}
		}
		public bool WickBar
		{
			get
			{
				return hWickBar;
			}
			set
			{
				hWickBar = value;
			}
		}
		public float x
		{
			get
			{
				return m_x;
			}
			set
			{
				m_x = value;
			}
		}
		public float y
		{
			get
			{
				return m_y;
			}
			set
			{
				m_y = value;
			}
		}
		public float x1
		{
			get
			{
				return m_x1;
			}
			set
			{
				m_x1 = value;
			}
		}
		public float y1
		{
			get
			{
				return m_y1;
			}
			set
			{
				m_y1 = value;
			}
		}
	}
}
