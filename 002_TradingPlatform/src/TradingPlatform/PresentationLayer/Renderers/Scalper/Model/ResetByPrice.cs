/*
 * Signals a reset when the traded price gets a set number of ticks away from a base price.
 * Price-less trades, and all trades while no symbol is set, are ignored. The first usable trade
 * after a Clear only sets the base. After that, every reset moves the base to the trade that
 * caused it.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// Resets when the traded price has moved the set number of ticks away from the price of the
    /// last reset.
    /// </summary>
    internal class ResetByPrice : ResetStrategyBase
    {
        private const string TicksSettingName = "ResetTicks";

        private int ticks = 10;
        private double basePrice = double.NaN;

        public Symbol CurrentSymbol { get; set; }

        public override void Clear() => this.basePrice = double.NaN;

        public override void OnLast(Last last)
        {
            if (this.CurrentSymbol == null || double.IsNaN(last.Price))
                return;

            if (double.IsNaN(this.basePrice))
            {
                this.basePrice = last.Price;
                return;
            }

            // With 10 ticks, a tick distance of 10 or -10 from the base raises the reset, while 9
            // does not.
            if (Math.Abs(this.CurrentSymbol.CalculateTicks(this.basePrice, last.Price)) >= this.ticks)
            {
                this.RaiseReset();
                this.basePrice = last.Price;
            }
        }

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemInteger(TicksSettingName, this.ticks, 10) { Text = loc._("Distance, ticks"), Minimum = 1, Maximum = 10000 }
            };
            set
            {
                // Only a setting of that name and integer type replaces the tick count. A missing
                // or null list leaves the count as it is.
                if (value?.GetItemByName(TicksSettingName) is SettingItemInteger distance)
                    this.ticks = (int)distance.Value;
            }
        }
    }
}
