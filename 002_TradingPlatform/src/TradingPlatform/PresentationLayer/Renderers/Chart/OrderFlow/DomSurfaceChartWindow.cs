/*
 * Provides a DOM surface chart window that combines ordinary x-scale zooming with re-aggregation
 * of the chart's items. Zooming in first lowers the aggregation level one step at a time and uses
 * the base zoom only once aggregation is at its lowest index. Zooming out uses the base zoom until
 * XScale is exactly 1.0, then raises the aggregation level. The combined effect is that bars
 * shrink to one pixel first and are grouped after that. AutoFit sets the price range from the
 * order books of the visible items and uses the base fit when none is found. DomSurfaceChart must
 * be set before any zoom step that changes aggregation.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DomSurfaceChartWindow : ChartWindow
    {
        /// <summary>
        /// Index of the coarsest level, which is 12 for the table below.
        /// </summary>
        private int MaxAggregationIndex
        {
            get
            {
                return aggregationLevels.Length - 1;
            }
        }

        private DomSurfaceChart domSurfaceChart;
        public DomSurfaceChart DomSurfaceChart
        {
            get
            {
                return domSurfaceChart;
            }
            set
            {
                domSurfaceChart = value;
            }
        }

        /// <summary>
        /// Starts at level 1, meaning no grouping. ZoomIn never moves it below index 1.
        /// </summary>
        private int aggregationIndex = 1;
        /// <summary>
        /// Number of raw items combined into one drawn item at each index.
        /// </summary>
        private int[] aggregationLevels = new int[] { 1, 1, 2, 3, 4, 5, 10, 20, 50, 100, 200, 500, 1000 };

        public DomSurfaceChartWindow(ChartPriceScaleRenderer priceScaleRender, ChartPriceScaleRenderer leftPriceScaleRender)
            : base(priceScaleRender, leftPriceScaleRender)
        {
        }

        public override void ZoomIn(bool mainStep)
        {
            // At index 3 (level 3) a zoom in moves to index 2 (level 2). At index 1 the base
            // x-scale zoom runs instead.
            if (aggregationIndex > 1)
            {
                aggregationIndex--;
                // The chart receives the new level and redraws its buffer.
                this.DomSurfaceChart.RequestedReagregation = aggregationLevels[aggregationIndex];
                this.DomSurfaceChart.RedrawBuffer();
            }
            else
            {
                base.ZoomIn(mainStep);
            }
        }

        public override bool CanZoomIn
        {
            get
            {
                if (aggregationIndex > 1)
                    return true;
                return base.CanZoomIn;
            }
        }

        public override void ZoomOut(bool mainStep)
        {
            // This is an exact comparison, so the window first zooms out through the base class
            // until the scale reaches 1.0.
            if (XScale == 1.0)
            {
                // At index 12 (level 1000) nothing changes, and CanZoomOut reports false.
                if (aggregationIndex < MaxAggregationIndex)
                {
                    aggregationIndex++;
                    this.DomSurfaceChart.RequestedReagregation = aggregationLevels[aggregationIndex];
                    this.DomSurfaceChart.RedrawBuffer();
                }
            }
            else
            {
                base.ZoomOut(mainStep);
            }
        }

        /// <summary>
        /// Uses the same conditions as ZoomOut, so the zoom control's enabled state matches what a
        /// zoom out would do.
        /// </summary>
        public override bool CanZoomOut
        {
            get
            {
                if (XScale == 1.0)
                {
                    return aggregationIndex < MaxAggregationIndex;
                }
                return base.CanZoomOut;
            }
        }

        /// <summary>
        /// Fits the y range from the last bid entry and the last ask entry of each visible item's
        /// book.
        /// </summary>
        public override void AutoFit()
        {
            try
            {
                bool success = false;

                if (this.DomSurfaceChart != null && this.DomSurfaceChart.MainCashItemSeries != null)
                {
                    // Both sentinels mean that no price was found on that side yet.
                    double minY = SCALE_LIMIT;
                    double maxY = double.MinValue;

                    if (this.DomSurfaceChart.MainCashItemSeries.Count > 0)
                    {
                        int maxNumber = i1;
                        // Walks bar numbers from i1 down to i1 - im rounded, but never below 0; i1
                        // 500 and im 120.4 scan bars 500 down to 380.
                        int minNumber = (int)Math.Max(Math.Round(i1 - im), 0);

                        for (int i = maxNumber; i >= minNumber; i--)
                        {
                            int itemIndex = this.DomSurfaceChart.MainCashItemSeries.GetIndex(i, ChartCashItemSeriesGetIndexType.Exactly);
                            // A bar number can map to an index outside the history; such bars are
                            // skipped.
                            if (itemIndex < 0 || itemIndex >= this.DomSurfaceChart.MainCashItemSeries.CashItem.historicalData.Count)
                                continue;

                            DomSurfaceHistoryItem item = this.DomSurfaceChart.MainCashItemSeries.CashItem.historicalData[itemIndex, TradingPlatform.BusinessLayer.SeekOriginHistory.Begin] as DomSurfaceHistoryItem;
                            if (item != null)
                            {
                                if (item.Bids != null && item.Bids.Length > 0)
                                {
                                    minY = Math.Min(minY, item.Bids[item.Bids.Length - 1].Price);
                                }

                                if (item.Asks != null && item.Asks.Length > 0)
                                {
                                    maxY = Math.Max(maxY, item.Asks[item.Asks.Length - 1].Price);
                                }
                            }
                        }
                    }

                    // If either side is still missing, the latest book held by the history is
                    // used. Math.Min and Math.Max keep any value already found.
                    if (minY == SCALE_LIMIT || maxY == double.MinValue)
                    {
                        var historicalData = this.DomSurfaceChart.MainCashItemSeries.CashItem.historicalData as DomSurfaceHistoricalData;

                        if (historicalData != null)
                        {
                            if (historicalData.Level2Bids != null && historicalData.Level2Bids.Length > 0)
                            {
                                minY = Math.Min(minY, historicalData.Level2Bids[historicalData.Level2Bids.Length - 1].Price);
                            }

                            if (historicalData.Level2Asks != null && historicalData.Level2Asks.Length > 0)
                            {
                                maxY = Math.Max(maxY, historicalData.Level2Asks[historicalData.Level2Asks.Length - 1].Price);
                            }
                        }
                    }


                    // The range is applied only when both sides were found, and it sets both the
                    // total and the floating range.
                    if (minY != SCALE_LIMIT && maxY != double.MinValue)
                    {
                        this.FminYTotal = this.FminFloatY = minY;
                        this.FmaxYTotal = this.FmaxFloatY = maxY;
                        success = true;
                    }
                }

                if (!success)
                {
                    base.AutoFit();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown.
                Core.Instance.Loggers.Log(ex);
            }
        }
    }
}
