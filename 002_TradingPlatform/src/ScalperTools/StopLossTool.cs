using TradingPlatform.BusinessLayer;

namespace ScalperTools
{
    /// <summary>
    /// Marker of the stop loss of an order or a position.
    /// </summary>
    internal class StopLossTool : RightColumnTool, ScalperCore.IDraggableTool
    {
        public StopLossTool(SlTpHolder holder, ITradingObject parent, ScalperView scalper)
            : base(scalper)
        {
            this.Holder = holder;
            this.Parent = parent;
        }

        /// <summary>
        /// The stop loss as the parent holds it; null for a new one.
        /// </summary>
        public SlTpHolder Holder { get; }

        /// <summary>
        /// Order or position the stop loss belongs to.
        /// </summary>
        public ITradingObject Parent { get; }

        public override double ValidPrice => this.Holder != null && this.Holder.PriceMeasurement == PriceMeasurement.Absolute ? this.Holder.Price : double.NaN;

        internal override Side? ToolSide => this.Parent is IOrder order ? (order.Side == Side.Buy ? Side.Sell : Side.Buy) : (Side?)null;

        public override bool AllowDrag => !this.PendingModify && this.Scalper?.IsMouseTraidingOn == true && this.Parent is IOrder;

        /// <summary>
        /// Sends the order's stop loss at the price the marker was dropped on.
        /// </summary>
        public void FinishDrag()
        {
            double price = this.CurrentDraggedPrice;
            this.CurrentDraggedPrice = double.NaN;
            if (this.Fake)
            {
                foreach (var linked in this.LinkedTools)
                    if (linked is ScalperCore.IDraggableTool draggable)
                    {
                        linked.CurrentDraggedPrice = price;
                        draggable.FinishDrag();
                    }
                return;
            }

            if (double.IsNaN(price) || !(this.Parent is IOrder order))
                return;

            this.PendingModify = true;
            var request = new ModifyOrderRequestParameters(order) { SendingSource = this.Scalper?.SourceTitle };
            request.StopLoss = SlTpHolder.CreateSL(price, PriceMeasurement.Absolute, false, double.NaN, double.NaN, true);
            Core.Instance.ModifyOrder(request);
            this.PendingModify = false;
        }
    }
}
