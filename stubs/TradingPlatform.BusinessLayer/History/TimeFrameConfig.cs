// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The aggregations (by their text) something is shown on; an empty list allows every one.</summary>
    public class TimeFrameConfig : ICloneable
    {
        public List<string> TFList { get; private set; } = new List<string>();

        /// <summary>The aggregation the object was made on.</summary>
        public HistoryAggregation DefaultAggregation { get; set; }

        public void AddTF(HistoryAggregation aggregation)
        {
            string text = aggregation.ToString();
            if (!this.TFList.Contains(text))
                this.TFList.Add(text);
        }

        public bool IsAllowed(HistoryAggregation aggregation) => this.TFList.Count == 0 || (aggregation != null && this.TFList.Contains(aggregation.ToString()));

        public object Clone() => new TimeFrameConfig { TFList = new List<string>(this.TFList), DefaultAggregation = this.DefaultAggregation };
    }
}
