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
    /// Fibonacci phi channel: a base line through the first two points and parallel lines at the
    /// levels' share of the distance to the third point.
    /// </summary>
    public class FibonacciPhiChannelDataCacheTool : BaseFibonacciDataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboPhiChanel;

        /// <summary>
        /// Whether the levels' captions show their percentage (Percent) or nothing (None); the
        /// channel's lines have no single price to show.
        /// </summary>
        public DataDisplayVariants displayVariants = DataDisplayVariants.Percent;

        public FibonacciPhiChannelDataCacheTool()
        {
            BilletPosition = DrawingBilletPosition.FixedLeft;
            InitPoints(3);
        }

        protected override void InitBlock()
        {
            base.InitBlock();
            InitFibLines(this.FibonacciLevels);
        }

        public override int MinPointsCount => 3;

        public override int MaxPointsCount => 3;

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                var variants = new List<SelectItem>
                {
                    new SelectItem(loc._("None"), (int)DataDisplayVariants.None),
                    new SelectItem(loc._("Percent"), (int)DataDisplayVariants.Percent)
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
