using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// Resets when market data resumes after a pause longer than the set one, so each burst of
    /// activity starts from zero.
    /// </summary>
    internal class ResetByMarketData : ResetStrategyBase
    {
        private const string PauseSettingName = "ResetPauseSeconds";

        private int pauseSeconds = 5;
        private long lastSampleTicks;

        /// <summary>
        /// Takes the time (in ticks) of a market data update.
        /// </summary>
        public void NewSample(long ticks)
        {
            long last = this.lastSampleTicks;
            this.lastSampleTicks = ticks;
            if (last != 0 && ticks - last > this.pauseSeconds * TimeSpan.TicksPerSecond)
                this.RaiseReset();
        }

        public override void Clear() => this.lastSampleTicks = 0;

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemInteger(PauseSettingName, this.pauseSeconds, 10) { Text = loc._("Pause, s"), Minimum = 1, Maximum = 3600 }
            };
            set
            {
                if (value?.GetItemByName(PauseSettingName) is SettingItemInteger pause)
                    this.pauseSeconds = (int)pause.Value;
            }
        }
    }
}
