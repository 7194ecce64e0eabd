using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Fibonacci retracement between two points: level 0 lies at the second point, level 100 at
    /// the first, and each level at its percentage of the move between them.
    /// </summary>
    public class FibonacciRetracementDataCacheTool : BaseFibonacciDataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboRetracement;

        /// <summary>
        /// What a level's caption shows: its price, its percentage or both.
        /// </summary>
        public DataDisplayVariants displayVariants = DataDisplayVariants.PricePercent;

        public FibonacciRetracementDataCacheTool()
        {
            BilletPosition = DrawingBilletPosition.FixedLeft;
            InitPoints(2);
        }

        protected override void InitBlock()
        {
            base.InitBlock();
            InitFibLines(this.FibonacciLevels);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        /// <summary>
        /// Start of the move that the levels measure from (level 0).
        /// </summary>
        protected virtual double BasePrice => this.Points[1][1];

        /// <summary>
        /// Size of the move that level 100 spans.
        /// </summary>
        protected virtual double Range => this.Points[0][1] - this.Points[1][1];

        public override double CalculatePriceByLevel(double level, bool roundPrice = false)
        {
            double price = this.BasePrice + this.Range * level / 100d;
            double tick = this.Symbol?.TickSize ?? 0;
            if (roundPrice && tick > 0)
                price = Math.Round(price / tick) * tick;
            return price;
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                var variants = new List<SelectItem>
                {
                    new SelectItem(loc._("Price"), (int)DataDisplayVariants.Price),
                    new SelectItem(loc._("Percent"), (int)DataDisplayVariants.Percent),
                    new SelectItem(loc._("Price and percent"), (int)DataDisplayVariants.PricePercent)
                };
                list.Add(new SettingItemSelectorLocalized("DisplayVariants", variants.GetItemByValue((int)this.displayVariants), variants, 5) { Text = loc._("Show") });
                return list;
            }
            set
            {
                base.Settings = value;
                if (new SettingsHolder(value).TryGetValue("DisplayVariants", out SettingItem variant) && variant.Value is SelectItem selected)
                    this.displayVariants = (DataDisplayVariants)selected.Value;
            }
        }
    }
}
