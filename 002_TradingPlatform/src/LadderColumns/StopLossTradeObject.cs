using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper;

namespace LadderColumns
{
    /// <summary>
    /// Stop loss of an order in a trade objects column.
    /// </summary>
    internal class StopLossTradeObject : TradeObject, IDraggableTradeObject
    {
        private readonly IOrder order;
        private readonly int index;

        public StopLossTradeObject(SlTpHolder holder, IOrder order, ITradeObjectsOwner owner, int index)
            : base(owner)
        {
            this.order = order;
            this.index = index;
            this.Holder = holder;
        }

        /// <summary>
        /// The stop loss of the order at the object's index, unless one was given.
        /// </summary>
        public SlTpHolder Holder { get; }

        private SlTpHolder CurrentHolder => this.Holder ?? (this.order.StopLossItems != null && this.index < this.order.StopLossItems.Length ? this.order.StopLossItems[this.index] : null);

        public override string Id => this.order.Id + Texts.StopLossKeySuffix() + (this.index == 0 ? string.Empty : this.index.ToString());

        /// <summary>
        /// Absolute price of the stop loss; an offset is counted in ticks from the order's price,
        /// below a buy and above a sell.
        /// </summary>
        public override double ValidPrice
        {
            get
            {
                var holder = this.CurrentHolder;
                if (holder == null)
                    return double.NaN;
                if (holder.PriceMeasurement == PriceMeasurement.Absolute)
                    return holder.Price;

                double basePrice = double.IsNaN(this.order.Price) ? this.order.TriggerPrice : this.order.Price;
                return this.order.Symbol.CalculatePrice(basePrice, this.order.Side == TradingPlatform.BusinessLayer.Side.Buy ? -holder.Price : holder.Price);
            }
        }

        internal override Side? Side => this.order.Side == TradingPlatform.BusinessLayer.Side.Buy ? TradingPlatform.BusinessLayer.Side.Sell : TradingPlatform.BusinessLayer.Side.Buy;

        public override bool AllowDrag => true;

        protected override string Text => Texts.StopLossTag();

        /// <summary>
        /// Moves the order's stop loss to the price the object was dropped on.
        /// </summary>
        public void CompleteDrag()
        {
            double price = this.CurrentDraggedPrice;
            this.CurrentDraggedPrice = double.NaN;
            if (double.IsNaN(price) || price == this.ValidPrice)
            {
                this.Owner.PlaceTradeObject(this.ValidPrice, this);
                return;
            }

            var request = new ModifyOrderRequestParameters(this.order) { SendingSource = this.Owner.SourceTitle };
            request.StopLoss = SlTpHolder.CreateSL(price, PriceMeasurement.Absolute, false, double.NaN, double.NaN, true);
            this.Owner.PlaceTradeObject(price, this);
            if (Core.Instance.ModifyOrder(request).Status == TradingOperationResultStatus.Failure)
            {
                this.Owner.RemoveTradeObject(price, this);
                this.Owner.PlaceTradeObject(this.ValidPrice, this);
            }
        }

        /// <summary>
        /// Removes the stop loss from the order.
        /// </summary>
        public override void Close()
        {
            var request = new ModifyOrderRequestParameters(this.order) { SendingSource = this.Owner.SourceTitle };
            request.StopLossItems = new System.Collections.Generic.List<SlTpHolder>();
            Core.Instance.ModifyOrder(request);
        }
    }
}
