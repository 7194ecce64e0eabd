using System;

using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Power profile item
	/// </summary>
	public class ChartSideProfileRendererItem :
		IComparable<ChartSideProfileRendererItem>
	{
		/// <summary>
		/// Volume profile item ID
		/// Used to store in settings
		/// Should not changed after initialiazation
		/// </summary>
		public string ID { get; private set; }

		/// <summary>
		/// Volume profile range for current item
		/// </summary>
		public DateTimeRange Range { get; private set; }

		/// <summary>
		/// Volume analysis calculation task
		/// </summary>
		public IVolumeAnalysisCalculationTask Task { get; set; }

		/// <summary>
		/// Item's histogram settings
		/// </summary>
		public VolumeProfileHistogramSettings HistogramSettings { get; private set; }

		/// <summary>
		/// Current profile item index
		/// </summary>
		protected internal long Index { get; protected set; }

		/// <summary>
		/// Time when item should be updated.
		/// </summary>
		protected internal DateTime TimeToNextUpdate { get; protected set; }

		/// <summary>
		/// Indicates should or not we update current item
		/// </summary>
		internal bool NeedToUpdate
		{
			get
			{
				// A default value means no update is scheduled, so the item never asks to be
				// recalculated.
				DateTime timeToUpdate = this.TimeToNextUpdate;

				if (timeToUpdate == default(DateTime))
					return false;

				DateTime now = Core.Instance.TimeUtils.DateTimeUtcNow;

				// Only a moment strictly after the scheduled time triggers an update; equal ticks
				// still count as not due.
				if (now.Ticks <= this.TimeToNextUpdate.Ticks)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Is item should be hightlighted
		/// </summary>
		public bool IsSelected { get; set; }

		/// <summary>
		/// Forgets the last calculation and moves the range to now, before a new calculation starts.
		/// </summary>
		internal void ResetData()
		{
			this.Task = null;
			this.UpdateIndex();
		}

		/// <summary>
		/// Items order by range length in ticks; a null other sorts before any item.
		/// </summary>
		public int CompareTo(ChartSideProfileRendererItem other)
		{
			if (other is null)
				return 1;

			return this.Index.CompareTo(other.Index);
		}

		internal virtual void UpdateIndex()
		{
			this.Range.Update();
			// Index is the range length in ticks, so a one-hour range gives 36,000,000,000.
			this.Index = this.Range.To.Ticks - this.Range.From.Ticks;

			// A range that still ends in the future is rescheduled for its end time; a range
			// already in the past keeps its previous schedule.
			if (this.Range.To.Ticks > Core.Instance.TimeUtils.DateTimeUtcNow.Ticks)
			{
				this.TimeToNextUpdate = this.Range.To;

				return;
			}
		}

		public ChartSideProfileRendererItem(string id, DateTimeRange rangeSelector, bool isSelected, VolumeProfileHistogramSettings settings)
		{
			this.ID = id;
			this.Range = rangeSelector;
			this.IsSelected = isSelected;
			this.HistogramSettings = settings;
			this.TimeToNextUpdate = default(DateTime);

			// This is a virtual call from the constructor, so an override runs before the derived
			// constructor body has assigned its fields.
			this.UpdateIndex();
		}
	}

	/// <summary>
	/// Volume profile item with custom range selector
	/// </summary>
	public class ChartSideProfileRendererChartRangeItem :
		ChartSideProfileRendererItem
	{
		private readonly Chart _chart;

		internal override void UpdateIndex()
		{
			// The range runs from the first history bar up to DateTime.MaxValue, so this item
			// always has the longest range.
			DateTime endDate = DateTime.MaxValue;
			// With no chart or history the start equals the end, giving an empty range and an
			// Index of zero.
			DateTime startDate = this._chart?.MainCashItemSeries?.CashItem?.historicalData != null
				? this._chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.Begin].TimeLeft
				: endDate;

			this.Range.SetRange(startDate, endDate);
			this.Index = endDate.Ticks - startDate.Ticks;
			// A MaxValue schedule is never passed, so NeedToUpdate stays false for this item.
			this.TimeToNextUpdate = DateTime.MaxValue;
		}

		public ChartSideProfileRendererChartRangeItem(string id, Chart chart, bool isSelected, VolumeProfileHistogramSettings settings)
			: base(id, new DateTimeRange(), isSelected, settings)
		{
			// The base constructor has already called UpdateIndex while this field was still null,
			// so UpdateIndex runs again once the chart is assigned.
			this._chart = chart;
			this.UpdateIndex();
		}
	}
}
