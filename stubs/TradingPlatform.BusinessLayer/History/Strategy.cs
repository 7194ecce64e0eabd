// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A strategy: runs and stops, keeps a log, and tells when its settings change.</summary>
    public class Strategy : ExecutionEntity
    {
        /// <summary>The name the trade-pattern strategy goes by.</summary>
        public const string TPAStrategyName = "TPA Strategy";

        private readonly List<StrategyLoggerEvent> logs = new List<StrategyLoggerEvent>();

        public string Name { get; protected set; }

        public StrategyState State { get; internal set; } = StrategyState.NotSaved;

        public override IList<SettingItem> Settings
        {
            get => base.Settings;
            set
            {
                base.Settings = value;
                this.SettingsChanged?.Invoke(this);
            }
        }

        public event Action<Strategy> SettingsChanged;

        public event Action<Strategy, StrategyEventArgs> NewLog;

        public void Run() => this.State = StrategyState.Working;

        public void Stop() => this.State = StrategyState.Stopped;

        public StrategyLoggerEvent[] GetLogs(DateTime from, DateTime to)
        {
            lock (this.logs)
                return this.logs.Where(l => l.Time >= from && l.Time <= to).ToArray();
        }
    }
}
