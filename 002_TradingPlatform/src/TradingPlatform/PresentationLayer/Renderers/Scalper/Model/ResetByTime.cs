/*
 * Signals a reset from a one-shot timer that each Clear re-arms for the configured number of
 * minutes. The timer's period is infinite, so it fires once per Clear and RaiseReset runs on the
 * timer's callback thread. Until the first Clear the timer is never armed.
 */
using System.Collections.Generic;
using System.Threading;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// Resets at a fixed interval.
    /// </summary>
    internal class ResetByTime : ResetStrategyBase
    {
        private const string PeriodSettingName = "ResetPeriodMinutes";

        private readonly Timer timer;
        private int periodMinutes = 1;

        public ResetByTime()
        {
            this.timer = new Timer(state => this.RaiseReset(), null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Worked example: 5 minutes gives 300000 ms to the next reset. Calling this again restarts
        /// the countdown.
        /// </summary>
        public override void Clear() => this.timer.Change(this.periodMinutes * 60000, Timeout.Infinite);

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemInteger(PeriodSettingName, this.periodMinutes, 10) { Text = loc._("Period, min"), Minimum = 1, Maximum = 1440 }
            };
            set
            {
                if (value?.GetItemByName(PeriodSettingName) is SettingItemInteger period)
                {
                    this.periodMinutes = (int)period.Value;
                    // A new period takes effect at once because the timer is re-armed here.
                    this.Clear();
                }
            }
        }

        public override void Dispose()
        {
            this.timer.Dispose();
            base.Dispose();
        }
    }
}
