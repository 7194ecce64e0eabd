// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    public abstract class HistoryItem : IHistoryItem
    {
        private Dictionary<string, object> data;

        public long TicksLeft { get; set; }

        public virtual long TicksRight => this.TicksLeft;

        public DateTime TimeLeft => new DateTime(this.TicksLeft, DateTimeKind.Utc);

        public DateTime TimeRight => new DateTime(this.TicksRight, DateTimeKind.Utc);

        public abstract double this[PriceType priceType] { get; }

        public VolumeAnalysisData VolumeAnalysisData { get; set; }

        public bool TryGetData<T>(string key, out T value)
        {
            if (this.data != null && this.data.TryGetValue(key, out object o) && o is T t)
            {
                value = t;
                return true;
            }
            value = default;
            return false;
        }

        internal void SetData(string key, object value) => (this.data ??= new Dictionary<string, object>())[key] = value;
    }
}
