// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    public class ExecutionEntity : IDisposable
    {
        public virtual IList<SettingItem> Settings { get; set; } = new List<SettingItem>();
        public event Action<ExecutionEntity> OnDispose;
        public void Dispose() => this.OnDispose?.Invoke(this);
    }
}
