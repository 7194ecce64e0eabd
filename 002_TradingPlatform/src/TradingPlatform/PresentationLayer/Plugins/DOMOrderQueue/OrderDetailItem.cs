/*
 * Represents one working order drawn inside a queue cell. The constructor keeps the order and its
 * sending source, then builds the theme brushes through OnThemeChanged. Draw fills the cell and
 * writes the remaining quantity, and options may replace either colour. Clicks go through the
 * virtual Process methods: the middle click sends a cancel request and the right click sends an
 * open-plugin command for the order. With a null order, every member falls back to empty text, NaN
 * price, no drag and no requests.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Scalper;

namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    /// <summary>
    /// One working order in an order queue cell: its side and remaining quantity. A click with the
    /// wheel button cancels it, a right click opens its details; it can be dragged to another
    /// price.
    /// </summary>
    internal class OrderDetailItem
    {
        /// <summary>
        /// Centres the text both ways on one line and cuts it with an ellipsis when the cell is too
        /// narrow.
        /// </summary>
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
        private SolidBrush backBrush;
        private SolidBrush hoverBrush;
        private SolidBrush textBrush;
        /// <summary>
        /// Holds the last point passed to UpdateHoverPoint, kept for derived items.
        /// </summary>
        protected Point HoverPoint;

        public OrderDetailItem(IOrder order, string sendingSource)
        {
            this.Order = order;
            this.SendingSource = sendingSource;
            // Called here so the brushes exist before the first Draw. Because OnThemeChanged is
            // virtual, a derived override runs before the derived constructor body.
            this.OnThemeChanged();
        }

        public IOrder Order { get; }

        protected string SendingSource { get; }

        /// <summary>
        /// With no order the id is the empty string and never null.
        /// </summary>
        public virtual string Id => this.Order?.Id ?? string.Empty;

        public virtual bool AllowDrag => this.Order != null;

        public bool IsHover { get; set; }

        public Font DrawFont { get; set; }

        /// <summary>
        /// Price the order stands at.
        /// </summary>
        public virtual double Price => this.Order == null ? double.NaN : this.Order.OrderType != null && this.Order.OrderType.Behavior == OrderTypeBehavior.Stop ? this.Order.TriggerPrice : this.Order.Price;

        /// <summary>
        /// Reads ScalperRendererBase.DisplayQuantityInLots on each access, so a change to it shows
        /// on the next draw.
        /// </summary>
        protected virtual string Text => this.Order == null ? string.Empty : this.Order.Symbol.FormatQuantity(this.Order.RemainingQuantity, ScalperRendererBase.DisplayQuantityInLots);

        public virtual void Draw(Graphics graphics, Rectangle bounds, OrderItemDrawOptions options)
        {
            // A custom back colour wins only while the item is not hovered. On hover the theme
            // hover brush always fills the cell, so the hover stays visible.
            if (options != null && !options.BackColor.IsEmpty && !this.IsHover)
            {
                // Option colours get a temporary brush that is disposed at once, while the theme
                // brushes are kept and reused.
                using (var back = new SolidBrush(options.BackColor))
                    graphics.FillRectangle(back, bounds);
            }
            else
                graphics.FillRectangle(this.IsHover ? this.hoverBrush : this.backBrush, bounds);

            // The foreground option applies whether or not the item is hovered.
            if (options != null && !options.ForeColor.IsEmpty)
            {
                using (var fore = new SolidBrush(options.ForeColor))
                    graphics.DrawString(this.Text, this.DrawFont ?? SystemFonts.DefaultFont, fore, bounds, this.format);
            }
            else
                graphics.DrawString(this.Text, this.DrawFont ?? SystemFonts.DefaultFont, this.textBrush, bounds, this.format);
        }

        public void UpdateHoverPoint(Point point) => this.HoverPoint = point;

        /// <summary>
        /// Handles a click at the point of an item of the width; returns the item clicked.
        /// </summary>
        public virtual OrderDetailItem ProcessClick(Point point, int width) => this;

        /// <summary>
        /// Cancels the order.
        /// </summary>
        public virtual void ProcessMiddleClick()
        {
            // Without an order no cancel request is sent.
            if (this.Order != null)
                Core.Instance.CancelOrder(new CancelOrderRequestParameters { Order = this.Order, SendingSource = this.SendingSource });
        }

        /// <summary>
        /// Opens the order's details.
        /// </summary>
        public virtual void ProcessRightClick()
        {
            if (this.Order == null)
                return;

            // The marker joins a fixed prefix with the order id, so two orders get two different
            // markers.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = Strings.Texts.OrderPluginName(),
                Parameters = new PluginParameters(Strings.Texts.PluginParameterName(), this.Order),
                Marker = Strings.Texts.OrderMarkerPrefix() + this.Order.Id
            });
        }

        public virtual void OnThemeChanged()
        {
            var theme = ThemeManager.Instance.CurrentTheme;
            var side = this.Order?.Side;
            // Buy and sell take the theme's side colours. A missing order or any other side falls
            // back to the accent colour.
            var color = side == Side.Buy ? theme.BuyColor : side == Side.Sell ? theme.SellColor : theme.AccentColor;
            // The idle back is the same colour at alpha 160 of 255, about 63 percent opaque, while
            // the hover brush is fully opaque.
            this.backBrush = new SolidBrush(Color.FromArgb(160, color));
            this.hoverBrush = new SolidBrush(color);
            this.textBrush = new SolidBrush(theme.ActiveTextColor);
        }
    }
}
