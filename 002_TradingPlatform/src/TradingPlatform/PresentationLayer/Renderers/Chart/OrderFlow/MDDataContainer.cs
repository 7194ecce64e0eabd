/*
 * Holds one depth-of-market row for order flow rendering: a Level2Item reference and whether it is
 * a bid or an ask. The numeric properties read through the stored item on each access and return
 * NaN until ApplyData has stored one.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class MDDataContainer
    {
        public PriceType PriceType { get; private set; }
        
        /// <summary>
        /// Saving reference allows to get updates without reapplying the data.
        /// </summary>
        internal Level2Item Level2Item { get; private set; }

        public double Price => Level2Item?.Price ?? double.NaN;
        public double Size => Level2Item?.Size ?? double.NaN;
        public double Imbalance => Level2Item?.ImbalancePercent ?? double.NaN;
        public double Cumulative => Level2Item?.Cumulative ?? double.NaN;

        internal void ApplyData(Level2Item level2Item, PriceType priceType)
        {
            // A null item keeps the previous item and price type in place.
            if (level2Item == null)
                return;

            Level2Item = level2Item;
            PriceType = priceType;
        }
    }
}
