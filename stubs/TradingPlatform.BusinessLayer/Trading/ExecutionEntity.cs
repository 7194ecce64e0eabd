// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Something that runs with settings (a strategy) and tells when it is disposed.</summary>
    public abstract class ExecutionEntity : IDisposable
    {
        public virtual IList<SettingItem> Settings { get; set; } = new List<SettingItem>();

        public event Action<ExecutionEntity> OnDispose;

        public virtual void Dispose() => this.OnDispose?.Invoke(this);
    }
}
