using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's tick volume, written as a quantity (in lots when the volume analysis shows lots, abbreviated in the short format).
    /// </summary>
    internal class InfoWindowTickVolumeMenuItem : ChartInfoItem
    {
        public InfoWindowTickVolumeMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Tick volume";

        protected override string ShortName => "V";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series) || this.Instrument == null)
                return base.GetFormattedValue(index, useShortFormat);
            double value = this.Series.GetValue(index, (int)PriceType.Volume);
            if (double.IsNaN(value))
                return base.GetFormattedValue(index, useShortFormat);
            return this.Instrument.FormatQuantity(value, VolumeAnalysisUtils.DisplayInLots, useShortFormat);
        }
    }
}
