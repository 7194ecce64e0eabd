using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ScalperInternals;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// Volume traded recently at each price of the ladder: every trade of the symbol adds its size
    /// to the price's last-trades total and to the buy (ask) or sell (bid) total. Totals older
    /// than the trail period start again from zero.
    /// </summary>
    internal class ScalperRecentCumulativeLevelsCache : ICustomizable, IDisposable
    {
        private const string TrailPeriodSettingName = "TrailPeriodSeconds";

        private readonly DOMDataModelBase model;
        private readonly ConcurrentDictionary<double, PersonalRecentCumulativeSnapshot> levels = new ConcurrentDictionary<double, PersonalRecentCumulativeSnapshot>();
        private Symbol symbol;
        private double lastPrice = double.NaN;
        private AggressorFlag lastSide = AggressorFlag.NotSet;

        public ScalperRecentCumulativeLevelsCache(DOMDataModelBase model, DeltaCalculationTypeWithDefault deltaCalculation)
        {
            this.model = model;
            this.DeltaCalculation = deltaCalculation;
        }

        /// <summary>
        /// How a trade is told to be a buy or a sell: by its aggressor flag or by the direction of
        /// its price from the previous trade.
        /// </summary>
        public DeltaCalculationTypeWithDefault DeltaCalculation { get; set; }

        /// <summary>
        /// Seconds after its last trade that a price's totals are kept; 0 keeps them until reset.
        /// </summary>
        public int TrailPeriodSeconds { get; set; }

        public Symbol CurrentSymbol
        {
            get => this.symbol;
            set
            {
                if (this.symbol != null)
                    this.symbol.NewLast -= this.OnNewLast;

                this.symbol = value;
                this.levels.Clear();
                this.lastPrice = double.NaN;
                this.lastSide = AggressorFlag.NotSet;

                if (this.symbol != null)
                    this.symbol.NewLast += this.OnNewLast;
            }
        }

        public bool TryGetLevel(double price, out PersonalRecentCumulativeSnapshot level) => this.levels.TryGetValue(price, out level);

        /// <summary>
        /// Clears the chosen totals of every price.
        /// </summary>
        public void Reset(RecentCumulativeLevelType levelTypes)
        {
            foreach (var level in this.levels.Values)
            {
                if ((levelTypes & RecentCumulativeLevelType.Last) != 0)
                    level.Last.Reset();
                if ((levelTypes & RecentCumulativeLevelType.Ask) != 0)
                    level.Ask.Reset();
                if ((levelTypes & RecentCumulativeLevelType.Bid) != 0)
                    level.Bid.Reset();
                level.ChangedLevels &= ~levelTypes;
            }
        }

        /// <summary>
        /// Called once per timer tick after the ladder took the totals: the marks of the prices
        /// traded since the previous tick are cleared and totals past the trail period dropped.
        /// </summary>
        public void SizeIsAccumulated()
        {
            long expiredBefore = this.TrailPeriodSeconds > 0 ? Core.Instance.TimeUtils.DateTimeUtcNow.AddSeconds(-this.TrailPeriodSeconds).Ticks : long.MinValue;
            foreach (var level in this.levels.Values)
            {
                level.ChangedLevels = 0;
                if (level.Last.LastUpdatedTime != 0 && level.Last.LastUpdatedTime < expiredBefore)
                    level.Last.Reset();
                if (level.Ask.LastUpdatedTime != 0 && level.Ask.LastUpdatedTime < expiredBefore)
                    level.Ask.NeedToReset = true;
                if (level.Bid.LastUpdatedTime != 0 && level.Bid.LastUpdatedTime < expiredBefore)
                    level.Bid.NeedToReset = true;
                if (level.Ask.NeedToReset)
                    level.Ask.Reset();
                if (level.Bid.NeedToReset)
                    level.Bid.Reset();
            }
        }

        private void OnNewLast(Symbol symbol, Last last)
        {
            if (double.IsNaN(last.Price) || last.Size <= 0)
                return;

            double price = this.model.CustomTickSize > 0 ? symbol.RoundPriceToTickSize(last.Price, this.model.CustomTickSize) : symbol.RoundPriceToTickSize(last.Price);
            var level = this.levels.GetOrAdd(price, p => new PersonalRecentCumulativeSnapshot());

            level.Last.Add(last);
            var changed = RecentCumulativeLevelType.Last;

            var side = this.GetSide(last);
            if (side == AggressorFlag.Buy)
            {
                level.Ask.Add(last);
                changed |= RecentCumulativeLevelType.Ask;
            }
            else if (side == AggressorFlag.Sell)
            {
                level.Bid.Add(last);
                changed |= RecentCumulativeLevelType.Bid;
            }

            level.ChangedLevels |= changed;
            this.lastPrice = last.Price;
        }

        /// <summary>
        /// A buy lifts the offer (ask side), a sell hits the bid. By tick direction a trade above
        /// the previous one is a buy, below it a sell, at the same price the previous side.
        /// </summary>
        private AggressorFlag GetSide(Last last)
        {
            if (this.DeltaCalculation != DeltaCalculationTypeWithDefault.TickDirection && (last.AggressorFlag == AggressorFlag.Buy || last.AggressorFlag == AggressorFlag.Sell))
                return this.lastSide = last.AggressorFlag;

            if (!double.IsNaN(this.lastPrice))
            {
                if (last.Price > this.lastPrice)
                    this.lastSide = AggressorFlag.Buy;
                else if (last.Price < this.lastPrice)
                    this.lastSide = AggressorFlag.Sell;
            }
            return this.lastSide;
        }

        public IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemInteger(TrailPeriodSettingName, this.TrailPeriodSeconds, 10)
                {
                    Text = loc._("Trail period, s"),
                    Minimum = 0,
                    Maximum = 86400
                }
            };
            set
            {
                if (value?.GetItemByName(TrailPeriodSettingName) is SettingItemInteger trail)
                    this.TrailPeriodSeconds = (int)trail.Value;
            }
        }

        public void Dispose()
        {
            this.CurrentSymbol = null;
        }
    }
}
