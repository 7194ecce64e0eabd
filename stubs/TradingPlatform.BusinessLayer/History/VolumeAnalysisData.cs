// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The volumes of a bar or a range: in total and by price level.</summary>
    public class VolumeAnalysisData
    {
        public VolumeAnalysisItem Total { get; private set; } = new VolumeAnalysisItem();

        public Dictionary<double, VolumeAnalysisItem> PriceLevels { get; } = new Dictionary<double, VolumeAnalysisItem>();

        /// <summary>Raised when live trades changed the data.</summary>
        public event EventHandler<VolumeAnalysisDataEventArgs> ItemUpdated;

        /// <summary>Adds another data's volumes, level by level.</summary>
        public void Combine(VolumeAnalysisData other)
        {
            if (other == null)
                return;
            this.Total.Add(other.Total);
            foreach (var level in other.PriceLevels)
                this.Level(level.Key).Add(level.Value);
            this.UpdatePoc();
        }

        /// <summary>A copy whose price levels are grouped into steps of the given size.</summary>
        public VolumeAnalysisData CreateAggregatedSnapshot(double step)
        {
            var snapshot = new VolumeAnalysisData();
            snapshot.Total.Add(this.Total);
            foreach (var level in this.PriceLevels)
                snapshot.Level(step > 0 ? Math.Round(Math.Floor(level.Key / step + 1e-9) * step, 10) : level.Key).Add(level.Value);
            snapshot.UpdatePoc();
            return snapshot;
        }

        internal void Add(double price, double level, double size, bool? buy, bool priceLevels)
        {
            this.Total.Add(price, size, buy);
            if (priceLevels)
            {
                this.Level(level).Add(price, size, buy);
                this.UpdatePoc();
            }
        }

        internal void RaiseUpdated() => this.ItemUpdated?.Invoke(this, new VolumeAnalysisDataEventArgs());

        private VolumeAnalysisItem Level(double price)
        {
            if (!this.PriceLevels.TryGetValue(price, out var item))
                this.PriceLevels[price] = item = new VolumeAnalysisItem();
            return item;
        }

        private void UpdatePoc()
        {
            if (this.PriceLevels.Count > 0)
                this.Total.POC = this.PriceLevels.Aggregate((a, b) => b.Value.Volume > a.Value.Volume ? b : a).Key;
        }
    }
}
