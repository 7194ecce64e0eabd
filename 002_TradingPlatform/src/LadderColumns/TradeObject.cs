using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Scalper;

namespace LadderColumns
{
    /// <summary>
    /// An order, a position or one of their stop losses or take profits as a cell of a trade
    /// objects column. Objects at one price are merged into a group; an object can be dragged to
    /// another price, closed, or (unless it is non-editable) edited.
    /// </summary>
    internal abstract class TradeObject : IDisposable
    {
        private const int TextPadding = 2;

        protected readonly ITradeObjectsOwner Owner;
        private readonly ColorResource buyBackColor = new ColorResource();
        private readonly ColorResource sellBackColor = new ColorResource();
        private readonly ColorResource neutralBackColor = new ColorResource();
        private readonly ColorResource hoverBorderColor = new ColorResource();
        private readonly ColorResource textColor = new ColorResource();
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
        protected Point MouseLocation;

        protected TradeObject(ITradeObjectsOwner owner)
        {
            this.Owner = owner;
            this.CurrentDraggedPrice = double.NaN;
            this.ParentDraggedPrice = double.NaN;
            this.Children = new List<TradeObject>();
            this.RelatedObjects = new List<TradeObject>();
            this.OnThemeChanged();
        }

        /// <summary>
        /// Creates the object of an order or a position; null for anything else.
        /// </summary>
        public static TradeObject Create(ITradingObject tradingObject, ITradingObject relatedObject, ITradeObjectsOwner owner)
        {
            if (tradingObject is IOrder order)
                return new OrderObject(order, owner);
            if (tradingObject is Position position)
                return new PositionObject(position, owner);
            return null;
        }

        public virtual string Id => string.Empty;

        /// <summary>
        /// Price the object stands at while it is not dragged.
        /// </summary>
        public virtual double ValidPrice => double.NaN;

        public virtual double CurrentDraggedPrice { get; set; }

        /// <summary>
        /// Price the object's parent is dragged over; the object moves with it.
        /// </summary>
        public double ParentDraggedPrice { get; set; }

        /// <summary>
        /// A stand-in for an object that lives in the linked column.
        /// </summary>
        public bool Fake { get; set; }

        public virtual bool IsHover { get; set; }

        public Font TextFont { get; set; }

        /// <summary>
        /// Objects that move along with this one (its stop losses and take profits).
        /// </summary>
        public List<TradeObject> Children { get; }

        /// <summary>
        /// Objects this one belongs to or that belong to it.
        /// </summary>
        public List<TradeObject> RelatedObjects { get; }

        public virtual bool AllowDrag => false;

        internal virtual Side? Side => null;

        /// <summary>
        /// Text shown in the cell.
        /// </summary>
        protected virtual string Text => string.Empty;

        protected Symbol Symbol => this.Owner?.Model?.Symbol;

        public virtual bool CanMoveTo(double price) => this.AllowDrag && !double.IsNaN(price);

        public virtual void Close()
        {
        }

        /// <summary>
        /// A click with the wheel button closes the object.
        /// </summary>
        public virtual void ProcessMiddleClick() => this.Close();

        /// <summary>
        /// Joins another object at the same price; returns the object that stands for both.
        /// </summary>
        public virtual TradeObject Merge(TradeObject other)
        {
            if (other == null || other == this)
                return this;
            if (!string.IsNullOrEmpty(this.Id) && this.Id == other.Id)
                return other;
            return new TradeObjectsGroup(this.Owner, this, other);
        }

        /// <summary>
        /// Takes an object away; returns what remains, null when nothing does.
        /// </summary>
        public virtual TradeObject Exclude(TradeObject other) => other == this || (!string.IsNullOrEmpty(this.Id) && this.Id == other?.Id) ? null : this;

        public virtual TradeObject GetObjectAt(Point location, Rectangle rect) => this;

        public virtual TradeObject GetObjectAt(Point location, int width) => this;

        public virtual bool IsMouseOver(Point location, Rectangle rect) => rect.Contains(location);

        public virtual void UpdateMouseLocation(Point location) => this.MouseLocation = location;

        public virtual void Draw(Graphics gr, Rectangle rect, TradeObjectDrawParameters parameters)
        {
            var back = this.Side == TradingPlatform.BusinessLayer.Side.Buy ? this.buyBackColor : this.Side == TradingPlatform.BusinessLayer.Side.Sell ? this.sellBackColor : this.neutralBackColor;
            gr.FillRectangle(back.Brush, rect);
            if (this.IsHover)
                gr.DrawRectangle(this.hoverBorderColor.Pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);

            string text = this.Text;
            if (!string.IsNullOrEmpty(text))
                gr.DrawString(text, this.TextFont ?? SystemFonts.DefaultFont, this.textColor.Brush, new Rectangle(rect.X + TextPadding, rect.Y, rect.Width - 2 * TextPadding, rect.Height), this.format);
        }

        public virtual void OnThemeChanged()
        {
            var theme = ThemeManager.Instance.CurrentTheme;
            this.buyBackColor.Color = theme.BuyColor;
            this.sellBackColor.Color = theme.SellColor;
            this.neutralBackColor.Color = theme.SecondaryBackColor;
            this.hoverBorderColor.Color = theme.AccentColor;
            this.textColor.Color = theme.ActiveTextColor;
        }

        public virtual void Dispose()
        {
            this.buyBackColor.Dispose();
            this.sellBackColor.Dispose();
            this.neutralBackColor.Dispose();
            this.hoverBorderColor.Dispose();
            this.textColor.Dispose();
        }

        protected string FormatQuantity(double quantity) => this.Symbol != null ? this.Symbol.FormatQuantity(quantity, ScalperRendererBase.DisplayQuantityInLots) : quantity.ToString();

        /// <summary>
        /// A working order: dropped at another price it is modified to that price, closed it is
        /// cancelled.
        /// </summary>
        private sealed class OrderObject : TradeObject, IDraggableTradeObject
        {
            private readonly IOrder order;

            public OrderObject(IOrder order, ITradeObjectsOwner owner)
                : base(owner)
            {
                this.order = order;
            }

            public override string Id => this.order.Id;

            public override double ValidPrice => this.order.OrderType != null && (this.order.OrderType.Behavior == OrderTypeBehavior.Stop || this.order.OrderType.Behavior == OrderTypeBehavior.TrailingStop) ? this.order.TriggerPrice : this.order.Price;

            internal override Side? Side => this.order.Side;

            public override bool AllowDrag => true;

            protected override string Text => this.FormatQuantity(this.order.RemainingQuantity);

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
                if (this.order.OrderType != null && (this.order.OrderType.Behavior == OrderTypeBehavior.Stop || this.order.OrderType.Behavior == OrderTypeBehavior.TrailingStop))
                    request.TriggerPrice = price;
                else
                    request.Price = price;

                // The object is shown at the drop price at once and goes back if the change fails.
                this.Owner.PlaceTradeObject(price, this);
                if (Core.Instance.ModifyOrder(request).Status == TradingOperationResultStatus.Failure)
                {
                    this.Owner.RemoveTradeObject(price, this);
                    this.Owner.PlaceTradeObject(this.ValidPrice, this);
                }
            }

            public override void Close() => Core.Instance.CancelOrder(new CancelOrderRequestParameters { Order = this.order, SendingSource = this.Owner.SourceTitle });
        }

        /// <summary>
        /// An open position at its open price; closed it is closed at the market.
        /// </summary>
        private sealed class PositionObject : NonEditableTradeObject
        {
            private readonly Position position;

            public PositionObject(Position position, ITradeObjectsOwner owner)
                : base(owner)
            {
                this.position = position;
            }

            public override string Id => this.position.Id;

            public override double ValidPrice => this.position.OpenPrice;

            internal override Side? Side => this.position.Side;

            protected override string Text => this.FormatQuantity(this.position.Quantity);

            public override void Close() => Core.Instance.ClosePosition(new ClosePositionRequestParameters { Position = this.position, CloseQuantity = this.position.Quantity, SendingSource = this.Owner.SourceTitle });
        }
    }
}
