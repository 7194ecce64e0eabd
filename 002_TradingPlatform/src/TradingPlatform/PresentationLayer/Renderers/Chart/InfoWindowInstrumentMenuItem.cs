/*
 * Shows the chart instrument's name, the same for every bar; the index is used only by the base
 * fallback.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The chart's symbol.
    /// </summary>
    internal class InfoWindowInstrumentMenuItem : ChartInfoItem
    {
        public InfoWindowInstrumentMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Symbol";

        protected override string ShortName => "Sym";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            // The base text is returned when Instrument is null or when its Name is null, since ??
            // covers both cases.
            return this.Instrument?.Name ?? base.GetFormattedValue(index, useShortFormat);
        }
    }
}
