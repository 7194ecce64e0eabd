// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A stop loss or take profit attached to an order: an absolute price, or an offset in ticks from the fill price.</summary>
    public class SlTpHolder
    {
        private SlTpHolder(CloseOrderType type, double price, PriceMeasurement priceMeasurement, bool isTrailing, double quantity, double quantityPercentage, bool active)
        {
            this.Type = type;
            this.Price = price;
            this.PriceMeasurement = priceMeasurement;
            this.IsTrailing = isTrailing;
            this.Quantity = quantity;
            this.QuantityPercentage = quantityPercentage;
            this.Active = active;
        }

        internal CloseOrderType Type { get; }

        public double Price { get; }

        public PriceMeasurement PriceMeasurement { get; }

        public bool IsTrailing { get; }

        /// <summary>The quantity that this holder closes; NaN closes the whole fill.</summary>
        public double Quantity { get; set; }

        public double QuantityPercentage { get; }

        public bool Active { get; }

        public static SlTpHolder CreateSL(double price, PriceMeasurement priceMeasurement, bool isTrailing = false, double quantity = double.NaN, double quantityPercentage = double.NaN, bool active = true) =>
            new SlTpHolder(CloseOrderType.SL, price, priceMeasurement, isTrailing, quantity, quantityPercentage, active);

        public static SlTpHolder CreateTP(double price, PriceMeasurement priceMeasurement, double quantity = double.NaN, double quantityPercentage = double.NaN, bool active = true) =>
            new SlTpHolder(CloseOrderType.TP, price, priceMeasurement, false, quantity, quantityPercentage, active);

        /// <summary>The price of the closing order for a fill at fillPrice on side (the parent order's side).</summary>
        internal double PriceFor(Symbol symbol, Side side, double fillPrice)
        {
            if (this.PriceMeasurement != PriceMeasurement.Offset)
                return symbol.RoundPriceToTickSize(this.Price);
            // A stop loss lies against the position, a take profit with it.
            int direction = (side == Side.Buy ? 1 : -1) * (this.Type == CloseOrderType.TP ? 1 : -1);
            return symbol.CalculatePrice(fillPrice, direction * this.Price);
        }
    }
}
