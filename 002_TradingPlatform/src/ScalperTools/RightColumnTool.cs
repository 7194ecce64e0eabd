using System;
using System.Drawing;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;

namespace ScalperTools
{
    /// <summary>
    /// Marker of a stop loss or take profit that takes the right half of a cell it shares with
    /// other markers: one attached to a parent order, a working stop loss/take profit order
    /// (SlTpOrder), or a new closing order for a position. A change made on the ladder (drag,
    /// close, trailing toggle) is kept in Request, confirmed by the user and sent; RevertAction
    /// puts the marker back when it is declined or fails.
    /// </summary>
    internal abstract class RightColumnTool : ScalperCore.ScalperTool, ScalperCore.IDraggableTool
    {
        private const int ToggleSize = 12;
        private readonly StringFormat toggleFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        private readonly ColorResource toggleColor = new ColorResource();

        /// <param name="slTpOrder">The working stop loss/take profit order; null when the marker
        /// stands for one attached to its parent or for a new one.</param>
        /// <param name="parent">Order or position the marker belongs to.</param>
        /// <param name="scalper">Ladder the marker is shown on.</param>
        /// <param name="holderIndex">Which of the parent's stop losses/take profits (split
        /// brackets) the marker stands for.</param>
        protected RightColumnTool(IOrder slTpOrder, ITradingObject parent, ScalperView scalper, int holderIndex = 0)
            : base(scalper)
        {
            this.SlTpOrder = slTpOrder;
            this.ParentOrderPositionBase = parent;
            this.SLTPHolderIndex = holderIndex;
        }

        /// <summary>
        /// The working stop loss/take profit order, if there is one.
        /// </summary>
        public IOrder SlTpOrder { get; }

        /// <summary>
        /// Order or position the marker belongs to.
        /// </summary>
        public ITradingObject ParentOrderPositionBase { get; }

        public IOrder ParentOrder => this.ParentOrderPositionBase as IOrder;

        public Position ParentPosition => this.ParentOrderPositionBase as Position;

        /// <summary>
        /// Index among the parent's stop losses/take profits.
        /// </summary>
        public int SLTPHolderIndex { get; }

        /// <summary>
        /// Price of the parent order (its trigger price for stop orders); NaN without a parent
        /// order.
        /// </summary>
        public double ParentOrderPrice
        {
            get
            {
                var order = this.ParentOrder;
                if (order == null)
                    return double.NaN;

                var behavior = order.OrderType?.Behavior;
                return behavior == OrderTypeBehavior.Stop || behavior == OrderTypeBehavior.TrailingStop ? order.TriggerPrice : order.Price;
            }
        }

        /// <summary>
        /// Quantity the marker closes.
        /// </summary>
        public abstract double OrderQty { get; }

        /// <summary>
        /// Caption drawn first in the marker ("SL", "TP").
        /// </summary>
        protected string Caption { get; set; }

        /// <summary>
        /// The change waiting for the user's confirmation.
        /// </summary>
        protected OrderRequestParameters Request { get; set; }

        /// <summary>
        /// Puts the marker back when the change is declined or fails.
        /// </summary>
        protected Action RevertAction { get; set; }

        /// <summary>
        /// Whether the marker stands for a trailing stop.
        /// </summary>
        protected virtual bool IsTrailingStop => false;

        /// <summary>
        /// Whether the marker offers the trailing toggle (TrailingToggleArea).
        /// </summary>
        protected virtual bool AllowTrailingStop => false;

        /// <summary>
        /// Where the trailing toggle was last drawn; empty when it is not offered.
        /// </summary>
        protected Rectangle TrailingToggleArea { get; private set; }

        /// <summary>
        /// Whether the marker may stand at the price (it has to be on the right side of its
        /// reference); a change to a price that isn't is reverted.
        /// </summary>
        public virtual bool IsPriceValid(double price) => !double.IsNaN(price);

        /// <summary>
        /// Ends a drag: sends (after confirmation) the marker's new price.
        /// </summary>
        public virtual void FinishDrag()
        {
        }

        /// <summary>
        /// Text of the confirmation of Request.
        /// </summary>
        protected string GetConfirmMessage()
        {
            var request = this.Request;
            return request?.OrderType?.GetConfirmMessage(request, new FormatSettings
            {
                DisplayQuantityInLots = TradingPlatform.PresentationLayer.Renderers.Scalper.ScalperRendererBase.DisplayQuantityInLots
            }) ?? string.Empty;
        }

        /// <summary>
        /// Answer to the confirmation: Yes sends Request (off the UI thread) and reverts if it
        /// fails; any other answer reverts.
        /// </summary>
        protected void OnConfirmation(MessageBoxResult result)
        {
            var request = this.Request;
            var revert = this.RevertAction;
            if (result != MessageBoxResult.Yes || request == null)
            {
                revert?.Invoke();
                return;
            }

            Task.Run(() =>
            {
                TradingOperationResult operation = null;
                if (request is ModifyOrderRequestParameters modify)
                    operation = Core.Instance.ModifyOrder(modify);
                else if (request is PlaceOrderRequestParameters place)
                    operation = Core.Instance.PlaceOrder(place);

                if (operation == null || operation.Status == TradingOperationResultStatus.Failure)
                    revert?.Invoke();
                else
                    this.PendingModify = false;
            });
        }

        public override void Paint(Graphics gr, Rectangle r, ToolDrawParams parameters)
        {
            base.Paint(gr, r, parameters);

            if (!this.AllowTrailingStop || r.Width < 3 * ToggleSize)
            {
                this.TrailingToggleArea = Rectangle.Empty;
                return;
            }

            // The toggle sits at the right end of the marker: "T" framed while trailing.
            var toggle = new Rectangle(r.Right - ToggleSize - 2, r.Y + (r.Height - ToggleSize) / 2, ToggleSize, ToggleSize);
            this.TrailingToggleArea = toggle;
            gr.DrawString("T", SystemFonts.DefaultFont, this.toggleColor.Brush, toggle, this.toggleFormat);
            if (this.IsTrailingStop)
                gr.DrawRectangle(this.toggleColor.Pen, toggle.X, toggle.Y, toggle.Width - 1, toggle.Height - 1);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.toggleColor.Color = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
        }
    }
}
