using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// One footprint bar of the cluster chart: its price levels from the lowest price up, the
    /// ranges of the values the two columns show (V1 for the left, V2 for the right) that the
    /// colouring scales against, and the levels holding the maximum of each column.
    /// </summary>
    public class BarCacheItem
    {
        public BarCacheItem(VolumeAnalysisData volumeAnalysisData, ClusterChartRenderer renderer)
        {
            this.VolumeAnalysisData = volumeAnalysisData;
            this.CluserItems = new SortedList<double, VolumeAnalysisItem>();
            if (volumeAnalysisData?.PriceLevels != null)
            {
                foreach (var level in volumeAnalysisData.PriceLevels)
                    this.CluserItems[level.Key] = level.Value;
            }
            this.Field1 = GetLeftField(renderer);
            this.Field2 = renderer?.DataSource2 ?? VolumeAnalysisField.Volume;
            this.Calculate();
        }

        public VolumeAnalysisData VolumeAnalysisData { get; }

        /// <summary>
        /// The price levels by price, lowest first.
        /// </summary>
        public SortedList<double, VolumeAnalysisItem> CluserItems { get; }

        public Symbol Symbol { get; set; }

        /// <summary>
        /// The symbol, whose volume type decides how values are written (callers pass it where a
        /// Symbol is wanted).
        /// </summary>
        public Symbol SymbolVolumeType => this.Symbol;

        /// <summary>
        /// The bar's open time (UTC ticks).
        /// </summary>
        public long UtcTimeTicks { get; set; }

        /// <summary>
        /// The field shown and coloured in the left column.
        /// </summary>
        public VolumeAnalysisField Field1 { get; }

        /// <summary>
        /// The field of the right column.
        /// </summary>
        public VolumeAnalysisField Field2 { get; }

        public double V1Min { get; private set; }

        public double V1Max { get; private set; }

        public double V2Min { get; private set; }

        public double V2Max { get; private set; }

        /// <summary>
        /// The prices of the left column's largest value (all of them when several tie).
        /// </summary>
        public Dictionary<double, double> TradesLocalMaxi { get; } = new Dictionary<double, double>();

        /// <summary>
        /// The prices of the right column's largest value.
        /// </summary>
        public Dictionary<double, double> VolumeLocalMaxi { get; } = new Dictionary<double, double>();

        private static VolumeAnalysisField GetLeftField(ClusterChartRenderer renderer)
        {
            if (renderer == null)
                return VolumeAnalysisField.Volume;
            return renderer.BackGround switch
            {
                ClusterChartRendererBackGround.ColoringByDelta => VolumeAnalysisField.Delta,
                ClusterChartRendererBackGround.ColoringByVolume => VolumeAnalysisField.Volume,
                ClusterChartRendererBackGround.ColoringByTrades => VolumeAnalysisField.Trades,
                _ => renderer.DataSource1
            };
        }

        private void Calculate()
        {
            if (this.CluserItems.Count == 0)
                return;
            double v1Min = double.MaxValue, v1Max = double.MinValue, v2Min = double.MaxValue, v2Max = double.MinValue;
            foreach (var level in this.CluserItems)
            {
                double v1 = level.Value.GetValue(this.Field1);
                double v2 = level.Value.GetValue(this.Field2);
                v1Min = Math.Min(v1Min, v1);
                v1Max = Math.Max(v1Max, v1);
                v2Min = Math.Min(v2Min, v2);
                v2Max = Math.Max(v2Max, v2);
            }
            this.V1Min = v1Min;
            this.V1Max = v1Max;
            this.V2Min = v2Min;
            this.V2Max = v2Max;
            foreach (var level in this.CluserItems)
            {
                double v1 = level.Value.GetValue(this.Field1);
                double v2 = level.Value.GetValue(this.Field2);
                if (v1 == v1Max)
                    this.TradesLocalMaxi[level.Key] = v1;
                if (v2 == v2Max)
                    this.VolumeLocalMaxi[level.Key] = v2;
            }
        }
    }
}
