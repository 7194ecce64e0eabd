using System;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    /// <summary>
    /// One figure of a volume profile, price by price from the lowest price up, with the level of
    /// the largest value (the point of control) and the value area around it.
    /// </summary>
    internal class CalculationResult
    {
        /// <summary>
        /// Value of the figure at a price.
        /// </summary>
        public struct DataItem
        {
            public double Price;
            public double Value;
        }

        private CalculationResult(DataItem[] dataItems)
        {
            this.DataItems = dataItems;
            this.MaxItemIndex = -1;
            double max = double.MinValue;
            for (int i = 0; i < dataItems.Length; i++)
            {
                if (dataItems[i].Value > max)
                {
                    max = dataItems[i].Value;
                    this.MaxItemIndex = i;
                }
            }
        }

        public DataItem[] DataItems { get; }

        /// <summary>
        /// Index of the largest value, -1 when there are no items.
        /// </summary>
        public int MaxItemIndex { get; }

        /// <summary>
        /// Takes the figure of every price level of the profile between the two prices (maxPrice
        /// first); the value area flag keeps volumes, which the value area is counted in.
        /// </summary>
        public static CalculationResult Create(VolumeAnalysisData data, VolumeAnalysisField field, bool forValueArea, double maxPrice, double minPrice)
        {
            if (data?.PriceLevels == null)
                return new CalculationResult(new DataItem[0]);

            var levelField = forValueArea ? VolumeAnalysisField.Volume : field;
            var items = data.PriceLevels
                .Where(l => l.Key <= maxPrice && l.Key >= minPrice)
                .OrderBy(l => l.Key)
                .Select(l => new DataItem { Price = l.Key, Value = Math.Abs(l.Value.GetValue(levelField)) })
                .ToArray();
            return new CalculationResult(items);
        }

        /// <summary>
        /// The smallest run of prices around the point of control that holds the percent of the
        /// total: it grows one level at a time toward the side with the larger value.
        /// </summary>
        public ValueAreaResult CalculateValueArea(double percent)
        {
            if (this.MaxItemIndex < 0)
                return new ValueAreaResult { BottomPriceIndex = -1, TopPriceIndex = -1 };

            double total = this.DataItems.Sum(i => i.Value);
            double target = total * percent / 100;
            int bottom = this.MaxItemIndex;
            int top = this.MaxItemIndex;
            double sum = this.DataItems[this.MaxItemIndex].Value;
            while (sum < target && (bottom > 0 || top < this.DataItems.Length - 1))
            {
                double below = bottom > 0 ? this.DataItems[bottom - 1].Value : double.MinValue;
                double above = top < this.DataItems.Length - 1 ? this.DataItems[top + 1].Value : double.MinValue;
                if (above >= below)
                    sum += this.DataItems[++top].Value;
                else
                    sum += this.DataItems[--bottom].Value;
            }

            return new ValueAreaResult { BottomPriceIndex = bottom, TopPriceIndex = top };
        }
    }
}
