// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Average true range. A bar's true range is the largest of high - low, |high - previous close| and
    /// |low - previous close| (high - low on the first bar); the ATR is their simple moving average over
    /// the period, over the bars available while fewer than the period exist (all available data).
    /// </summary>
    internal sealed class AverageTrueRange : Indicator
    {
        private readonly int period;
        private readonly List<double> trueRanges = new List<double>();

        internal AverageTrueRange(int period, MaMode maMode, IndicatorCalculationType calculationType)
        {
            this.period = Math.Max(1, period);
            this.Name = $"ATR ({period})";
            this.AddLineSeries("ATR", System.Drawing.Color.CadetBlue, 1, LineStyle.Solid);
            this.SeparateWindow = true;
        }

        protected override void OnInit() => this.trueRanges.Clear();

        protected override void OnUpdate(UpdateArgs args)
        {
            int index = this.Count - 1;
            double high = this.High(), low = this.Low();
            double range = high - low;
            if (index > 0)
            {
                double previousClose = this.Close(1);
                range = Math.Max(range, Math.Max(Math.Abs(high - previousClose), Math.Abs(low - previousClose)));
            }
            // A bar is computed again when a trade changes it: its true range is replaced, not added.
            while (this.trueRanges.Count <= index)
                this.trueRanges.Add(0);
            this.trueRanges[index] = range;

            int from = Math.Max(0, index - this.period + 1);
            double sum = 0;
            for (int i = from; i <= index; i++)
                sum += this.trueRanges[i];
            this.SetValue(sum / (index - from + 1));
        }
    }
}
