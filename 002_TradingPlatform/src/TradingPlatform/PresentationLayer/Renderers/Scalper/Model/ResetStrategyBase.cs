using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// Rule that tells when values accumulated on the ladder start again from zero. Subscribers
    /// are called when the rule fires.
    /// </summary>
    internal abstract class ResetStrategyBase : ICustomizable, IDisposable
    {
        private Action<ResetStrategyBase> reset;

        public void Subscribe(Action<ResetStrategyBase> handler) => this.reset += handler;

        public void Unsubscribe(Action<ResetStrategyBase> handler) => this.reset -= handler;

        /// <summary>
        /// Starts the rule over, as after a reset.
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// Takes a trade of the symbol.
        /// </summary>
        public virtual void OnLast(Last last)
        {
        }

        protected void RaiseReset()
        {
            this.Clear();
            this.reset?.Invoke(this);
        }

        public abstract IList<SettingItem> Settings { get; set; }

        public virtual void Dispose()
        {
            this.reset = null;
        }
    }
}
