/*
 * Shows a small box next to the mouse cursor with the order type and quantity, but only while the
 * mouse is over a price. TickAsync builds the hint text from the current order type and its
 * place-order parameters. Draw measures that text and paints it offset from the cursor, shifted
 * left if it would cross the renderer's right edge. Font and brushes are created only in
 * OnThemeChanged, so that call must happen before Draw can paint.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Scalper
{
    using 겅;
    using 겱;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers;
    using TradingPlatform.PresentationLayer.Renderers.LadderView;
    using TradingPlatform.PresentationLayer.Renderers.Scalper;
    using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;

    internal class OrderCursorHintRenderer : ScalperRendererBase
    {
        private readonly ICursorLocationProvider cursorProvider;
        private readonly IMouseOnPriceProvider priceProvider;
        private readonly IGetOrderParameters orderParameters;
        private readonly IOrderTypeProvider orderTypeProvider;
        private string hintText;
        private Font font;
        private SolidBrush textBrush;
        private SolidBrush backBrush;
        private readonly StringFormat stringFormat;

        public OrderCursorHintRenderer(ICursorLocationProvider cursor, IMouseOnPriceProvider price, IGetOrderParameters parameters, IOrderTypeProvider orderType)
        {
            this.cursorProvider = cursor;
            this.priceProvider = price;
            this.orderParameters = parameters;
            this.orderTypeProvider = orderType;
            this.hintText = string.Empty;
            StringAlignment alignment = StringAlignment.Near;
            // The hint stays on one vertically centred line and ends in an ellipsis when the text
            // is wider than the box.
            this.stringFormat = new StringFormat { 
                Alignment = alignment,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.NoWrap
            };
        }

        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (!double.IsNaN(this.priceProvider.MouseOnPrice))
            {
                Point cursorLocation = this.cursorProvider.CurCursorLocation;
                // The box is 4 pixels wider than the measured text, so a measured width of 60.7
                // gives 64.
                int width = ((int) gr.MeasureString(this.hintText, this.font).Width) + 4;
                // The box sits 10 pixels right of and 18 pixels below the cursor, with a fixed
                // height of 15.
                Rectangle hintRectangle = new Rectangle(cursorLocation.X + 10, cursorLocation.Y + 0x12, width, 15);
                if (hintRectangle.Right > base.Rectangle.Right)
                {
                    // The box moves left by the amount it overflows: a right edge of 520 against a
                    // bound of 500 moves X back by 20.
                    hintRectangle.X -= hintRectangle.Right - base.Rectangle.Right;
                }
                gr.FillRectangle(this.backBrush, hintRectangle);
                gr.DrawString(this.hintText, this.font, this.textBrush, (RectangleF) hintRectangle, this.stringFormat);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // The font and brushes are rebuilt on each theme change so the hint follows the active
            // theme's colours.
            this.font = new Font(j.ll.걞(), 10f, GraphicsUnit.Pixel);
            this.textBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
            this.backBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        }

        public override void TickAsync()
        {
            base.TickAsync();
            if (!double.IsNaN(this.priceProvider.MouseOnPrice))
            {
                OrderType orderType = this.orderTypeProvider.OrderType;
                if (orderType != null)
                {
                    PlaceOrderRequestParameters orderRequestParameters = this.orderParameters.CurrentPlaceOrderParameters(orderType);
                    // If the parameters or their symbol are missing, hintText keeps its previous
                    // value, which starts as empty.
                    if ((orderRequestParameters != null) && (orderRequestParameters.Symbol != null))
                    {
                        // The text is the order type's label, then the j.ll.걳겠() separator, then
                        // the quantity formatted under the shared lots and abbreviation settings.
                        this.hintText = global::ScalperTools.OrderTool.GetOrderTypeText(orderType.Behavior) + j.ll.걳겠() + orderRequestParameters.Symbol.FormatQuantity(orderRequestParameters.Quantity, ScalperRendererBase.DisplayQuantityInLots, ScalperRendererBase.AbbreviateVolumes);
                    }
                }
            }
        }
    }
}
