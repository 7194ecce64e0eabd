// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Core.Instance.Strategies: the strategies that can be created and those created.</summary>
    public class StrategyManager
    {
        private readonly List<Strategy> created = new List<Strategy>();

        /// <summary>Every public, non-abstract Strategy subclass with a parameterless constructor in the loaded assemblies.</summary>
        public StrategyInfo[] All => Indicators.Scripts<Strategy>().Select(t => new StrategyInfo(t, ((Strategy)Activator.CreateInstance(t)).Name)).ToArray();

        public Strategy[] Created
        {
            get
            {
                lock (this.created)
                    return this.created.ToArray();
            }
        }

        public event Action<Strategy> StrategyCreated;

        public Strategy CreateStrategy(StrategyInfo info)
        {
            var strategy = (Strategy)Activator.CreateInstance(info.Type);
            lock (this.created)
                this.created.Add(strategy);
            this.StrategyCreated?.Invoke(strategy);
            return strategy;
        }

        public void DeleteStrategy(Strategy strategy)
        {
            lock (this.created)
                this.created.Remove(strategy);
            strategy.Stop();
            strategy.State = StrategyState.Deleted;
            strategy.Dispose();
        }
    }
}
