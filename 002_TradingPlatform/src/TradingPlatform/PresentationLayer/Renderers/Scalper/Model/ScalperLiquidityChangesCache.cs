using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ScalperInternals;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// How the Level 2 size at each price has changed since the last reset: the last change, the
    /// number of changes and their sum, kept apart for the bid and the ask side. The ladder hands
    /// each rebuilt row to the cache, which compares it with the size seen before.
    /// </summary>
    internal class ScalperLiquidityChangesCache : ICustomizable, IDisposable
    {
        private const string ResetPeriodSettingName = "ResetPeriodSeconds";

        private readonly DOMDataModelBase model;
        private readonly ConcurrentDictionary<double, PersonalSnapshot> snapshots = new ConcurrentDictionary<double, PersonalSnapshot>();
        private Symbol symbol;
        private DateTime lastReset;

        public ScalperLiquidityChangesCache(DOMDataModelBase model)
        {
            this.model = model;
            this.lastReset = Core.Instance.TimeUtils.DateTimeUtcNow;
        }

        /// <summary>
        /// Seconds after which all changes start again from zero; 0 keeps them until reset.
        /// </summary>
        public int ResetPeriodSeconds { get; set; }

        public Symbol CurrentSymbol
        {
            get => this.symbol;
            set
            {
                this.symbol = value;
                this.snapshots.Clear();
                this.lastReset = Core.Instance.TimeUtils.DateTimeUtcNow;
            }
        }

        public bool TryGetLevel(double price, out PersonalSnapshot snapshot) => this.snapshots.TryGetValue(price, out snapshot);

        /// <summary>
        /// Compares a rebuilt row's size with the size the price had before and records the
        /// difference on the row's side.
        /// </summary>
        public void SetLiquidityChangesDeltaValueToItem(ScalperDataItemBase item)
        {
            if (item.Type == ScalperDataItemType.Spread)
                return;

            bool isNew = !this.snapshots.TryGetValue(item.Price, out var snapshot);
            if (isNew)
            {
                if (item.Size == 0)
                    return;
                snapshot = this.snapshots.GetOrAdd(item.Price, p => new PersonalSnapshot());
            }

            var side = item.Type == ScalperDataItemType.Ask ? snapshot.Ask : snapshot.Bid;
            double delta = item.Size - side.PrevSize;
            side.PrevSize = item.Size;
            if (isNew || delta == 0)
                return;

            side.ChangeSize = delta;
            side.LiquidityChangesCount++;
            side.Cumulative += delta;
        }

        /// <summary>
        /// Clears the chosen values of the chosen side at every price.
        /// </summary>
        public void Reset(bool cumulative, bool quantity, bool liquidity, LiquidityChangesDataType dataType)
        {
            foreach (var snapshot in this.snapshots.Values)
            {
                foreach (var side in new[] { snapshot.Bid, snapshot.Ask })
                {
                    if (dataType == LiquidityChangesDataType.Bid && side != snapshot.Bid || dataType == LiquidityChangesDataType.Ask && side != snapshot.Ask)
                        continue;
                    if (cumulative)
                        side.ResetCumulative();
                    if (quantity)
                        side.ResetLiquidityChanges();
                    if (liquidity)
                        side.ResetChangeSize();
                }
            }
        }

        /// <summary>
        /// Called once per timer tick: when the reset period has passed, every change starts
        /// again from zero.
        /// </summary>
        public void SizeIsAccumulated()
        {
            if (this.ResetPeriodSeconds <= 0)
                return;

            var now = Core.Instance.TimeUtils.DateTimeUtcNow;
            if ((now - this.lastReset).TotalSeconds < this.ResetPeriodSeconds)
                return;

            foreach (var snapshot in this.snapshots.Values)
                snapshot.Reset();
            this.lastReset = now;
        }

        public IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemInteger(ResetPeriodSettingName, this.ResetPeriodSeconds, 10)
                {
                    Text = loc._("Reset period, s"),
                    Minimum = 0,
                    Maximum = 86400
                }
            };
            set
            {
                if (value?.GetItemByName(ResetPeriodSettingName) is SettingItemInteger period)
                    this.ResetPeriodSeconds = (int)period.Value;
            }
        }

        public void Dispose()
        {
            this.snapshots.Clear();
        }
    }
}
