/*
 * Base class for chart tools that show trading objects (orders and positions) and let the user
 * confirm changes to them. The static constructor loads the fonts and calls Instance_ThemeChanged,
 * which builds the shared pens, brushes and images from the current theme. It also subscribes that
 * method to ThemeManager.ThemeChanged, so every later theme switch replaces them. At run time,
 * instances record which part of the tool is under the cursor in an OrderToolSelection, using the
 * abstract GetCurrentSelection hit test; tooltips and redraw requests are derived from that. When
 * the user answers a confirmation, OnConfirmationCallback starts PlaceChange on the thread pool.
 * PlaceChange places or modifies the order from orderParameters and then calls the cancel or reset
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public abstract class TradingToolViewBase : ToolView, IDisposable
    {
        #region Fields
        /// <summary>
        /// Backing flags for DrawSlLine and DrawTpLine; this class only stores and returns them and
        /// never reads them itself.
        /// </summary>
        private bool drawSlLine;
        private bool drawTpLine;
        /// <summary>
        /// Collapsed through CollapseSlTp after every confirmation answer; it may be null, so every
        /// use goes through ?.
        /// </summary>
        protected TradingObjectControl tradingObjectController;
        /// <summary>
        /// Backs the virtual Hovered property, so a subclass can override the accessor and still
        /// share this storage.
        /// </summary>
        protected bool hovered = false;
        #endregion
        #region Properties

        public abstract string ID { get; }

        public bool DrawSlLine
        {
            get => drawSlLine;
            set => drawSlLine = value;
        }

        public bool DrawTpLine
        {
            get => drawTpLine;
            set => drawTpLine = value;
        }

        public abstract double Price { get; }

        public virtual bool Hovered
        {
            get => hovered;
            set => hovered = value;
        }
        public override bool AllowTrackCursor => false;

        /// <summary>
        /// Double clicks are never handled by trading tools, whatever the event arguments.
        /// </summary>
        public override bool AllowProcessDoubleClick(ChartMouseNativeEventArgs e)
        {
            return false;
        }

        public virtual bool Visible => true;
        #endregion
        /// <summary>
        /// Each instance gets its own new TradingToolBaseDataCacheTool as its data cache.
        /// </summary>
        public TradingToolViewBase() : base(new TradingToolBaseDataCacheTool()) { }
        /// <summary>
        /// Runs once, before the first instance or static member is used. The fonts are assigned
        /// before Instance_ThemeChanged so they exist when drawing starts. Subscribing after the
        /// first build means later theme switches rebuild everything with the same method.
        /// </summary>
        static TradingToolViewBase()
        {
            tradeFont = Resources.Fonts.Regular9F;
            IconsFont = Resources.Fonts.IconsFont10;
            Instance_ThemeChanged();
            ThemeManager.Instance.ThemeChanged += Instance_ThemeChanged;
        }
        protected override Selection CreateSetection()
        {
            return new OrderToolSelection(this);
        }
        /// <summary>
        /// Replaces every shared pen, brush and image with new objects built from
        /// ThemeManager.Instance.CurrentTheme. All instances read these static fields at draw time,
        /// so a repaint after a theme change uses the new colors without touching any instance.
        /// </summary>
        public static void Instance_ThemeChanged()
        {
            orderGrayPen = new Pen(Color.Gray);
            grayBrush = new SolidBrush(Color.Gray);
            buyBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
            sellBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
            buyBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColorHover);
            sellBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColorHover);



            // Alpha 204 of 255 gives roughly 80% opacity; the pens below use 127, roughly 50%.
            buyBrush80PercentOpacity = new SolidBrush(Color.FromArgb(204, ThemeManager.Instance.CurrentTheme.BuyColor));
            sellBrush80PercentOpacity = new SolidBrush(Color.FromArgb(204, ThemeManager.Instance.CurrentTheme.SellColor));
            TextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            bindLinePen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            // These pens take their colors from buyBrush and sellBrush, so they must be created
            // after those brushes in this method.
            buyPen50PercentOpacity = new Pen(Color.FromArgb(127, buyBrush.Color));
            sellPen50PercentOpacity = new Pen(Color.FromArgb(127, sellBrush.Color));
            buy80PercentOpacityPen = new Pen(Color.FromArgb(204, buyBrush.Color));
            sell80PercentOpacityPen = new Pen(Color.FromArgb(204, sellBrush.Color));
            buyPen = new Pen(buyBrush.Color);
            sellPen = new Pen(sellBrush.Color);
            // Matrix33 scales the alpha channel. At 0.5 every pixel drawn through these attributes
            // becomes half as opaque as in the source.
            ColorMatrix colorMatrix = new ColorMatrix { Matrix33 = 0.5f };
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);

            // The "Active" images are the theme bitmaps at full opacity; each matching non-Active
            // field below is a faded copy of one of them.
            slBuyImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.SlBuy.png");
            slSellImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.SlSell.png");
            tpBuyImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.TpBuy.png");
            tpSellImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.TpSell.png");
            // The gray variants are derived from the buy-side images only.
            slGrayImageActive = Utils.MakeGrayscale3((Bitmap)slBuyImageActive);
            tpGrayImageActive = Utils.MakeGrayscale3((Bitmap)tpBuyImageActive);
            // Pattern repeated for each image pair: create an empty bitmap of the same size, then
            // draw the Active image onto it through the half-alpha attributes. This gives a
            // semi-transparent copy that does not change the theme bitmap.
            slBuyImage = new Bitmap(slBuyImageActive.Width, slBuyImageActive.Height);
            using (Graphics gr = Graphics.FromImage(slBuyImage))
            {
                gr.DrawImage(slBuyImageActive, new Rectangle(0, 0, slBuyImageActive.Width, slBuyImageActive.Height),
                    0, 0, slBuyImageActive.Width, slBuyImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            slSellImage = new Bitmap(slSellImageActive.Width, slSellImageActive.Height);
            using (Graphics gr = Graphics.FromImage(slSellImage))
            {
                gr.DrawImage(slSellImageActive, new Rectangle(0, 0, slSellImageActive.Width, slSellImageActive.Height),
                    0, 0, slSellImageActive.Width, slSellImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            tpBuyImage = new Bitmap(tpBuyImageActive.Width, tpBuyImageActive.Height);
            using (Graphics gr = Graphics.FromImage(tpBuyImage))
            {
                gr.DrawImage(tpBuyImageActive, new Rectangle(0, 0, tpBuyImageActive.Width, tpBuyImageActive.Height),
                    0, 0, tpBuyImageActive.Width, tpBuyImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            tpSellImage = new Bitmap(tpSellImageActive.Width, tpSellImageActive.Height);
            using (Graphics gr = Graphics.FromImage(tpSellImage))
            {
                gr.DrawImage(tpSellImageActive, new Rectangle(0, 0, tpSellImageActive.Width, tpSellImageActive.Height),
                    0, 0, tpSellImageActive.Width, tpSellImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            // Made from the already faded copies, so slGrayImage and tpGrayImage are faded gray
            // images. slGrayImageActive and tpGrayImageActive come from the full-opacity sources.
            slGrayImage = Utils.MakeGrayscale3((Bitmap)slBuyImage);
            tpGrayImage = Utils.MakeGrayscale3((Bitmap)tpBuyImage);

            buyTradeImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.BuyTrade.png");
            sellTradeImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.SellTrade.png");
            buyTradeImage = new Bitmap(buyTradeImageActive.Width, buyTradeImageActive.Height);
            using (Graphics gr = Graphics.FromImage(buyTradeImage))
            {
                gr.DrawImage(buyTradeImageActive, new Rectangle(0, 0, buyTradeImageActive.Width, buyTradeImageActive.Height),
                    0, 0, buyTradeImageActive.Width, buyTradeImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            sellTradeImage = new Bitmap(sellTradeImageActive.Width, sellTradeImageActive.Height);
            using (Graphics gr = Graphics.FromImage(sellTradeImage))
            {
                gr.DrawImage(sellTradeImageActive, new Rectangle(0, 0, sellTradeImageActive.Width, sellTradeImageActive.Height),
                    0, 0, sellTradeImageActive.Width, sellTradeImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            buyPositionImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.BuyPosition.png");
            sellPositionImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.SellPosition.png");
            buyPositionImage = new Bitmap(buyPositionImageActive.Width, buyPositionImageActive.Height);
            using (Graphics gr = Graphics.FromImage(buyPositionImage))
            {
                gr.DrawImage(buyPositionImageActive, new Rectangle(0, 0, buyPositionImageActive.Width, buyPositionImageActive.Height),
                    0, 0, buyPositionImageActive.Width, buyPositionImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            sellPositionImage = new Bitmap(sellPositionImageActive.Width, sellPositionImageActive.Height);
            using (Graphics gr = Graphics.FromImage(sellPositionImage))
            {
                gr.DrawImage(sellPositionImageActive, new Rectangle(0, 0, sellPositionImageActive.Width, sellPositionImageActive.Height),
                    0, 0, sellPositionImageActive.Width, sellPositionImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            buyOrderImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.BuyOrder.png");
            sellOrderImageActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.SellOrder.png");

            // Built from the full-opacity buy order image, before the faded copies are made.
            grayOrderImage = Utils.MakeGrayscale3((Bitmap)buyOrderImageActive);

            buyOrderImage = new Bitmap(buyOrderImageActive.Width, buyOrderImageActive.Height);
            using (Graphics gr = Graphics.FromImage(buyOrderImage))
            {
                gr.DrawImage(buyOrderImageActive, new Rectangle(0, 0, buyOrderImageActive.Width, buyOrderImageActive.Height),
                    0, 0, buyOrderImageActive.Width, buyOrderImageActive.Height, GraphicsUnit.Pixel, attributes);
            }
            sellOrderImage = new Bitmap(sellOrderImageActive.Width, sellOrderImageActive.Height);
            using (Graphics gr = Graphics.FromImage(sellOrderImage))
            {
                gr.DrawImage(sellOrderImageActive, new Rectangle(0, 0, sellOrderImageActive.Width, sellOrderImageActive.Height),
                    0, 0, sellOrderImageActive.Width, sellOrderImageActive.Height, GraphicsUnit.Pixel, attributes);
            }

            profitBackground = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.PlBG.png");
            lossBackground = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.NlBg.png");
            // The buy and sell backgrounds go through the same fade step below; profitBackground
            // and lossBackground stay at full opacity.
            buyBackgroundActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.BuyBg.png");
            sellBackgroundActive = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.NlBg.png");
            grayBackground = Utils.MakeGrayscale3((Bitmap)buyBackgroundActive);
            buyBackground = new Bitmap(buyBackgroundActive.Width, buyBackgroundActive.Height);
            using (Graphics gr = Graphics.FromImage(buyBackground))
            {
                gr.DrawImage(buyBackgroundActive, new Rectangle(0, 0, buyBackgroundActive.Width, buyBackgroundActive.Height),
                    0, 0, buyBackgroundActive.Width, buyBackgroundActive.Height, GraphicsUnit.Pixel, attributes);
            }
            sellBackground = new Bitmap(sellBackgroundActive.Width, sellBackgroundActive.Height);
            using (Graphics gr = Graphics.FromImage(sellBackground))
            {
                gr.DrawImage(sellBackgroundActive, new Rectangle(0, 0, sellBackgroundActive.Width, sellBackgroundActive.Height),
                    0, 0, sellBackgroundActive.Width, sellBackgroundActive.Height, GraphicsUnit.Pixel, attributes);
            }
            actionImage = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.ActionButton.png");
            trailingImage = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.TrailingButton.png");
            closePositionImage = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.ClosePosition.png");
            cancelOrderImage = ThemeManager.Instance.CurrentTheme.GetBitmap("Chart.TradingTools.CancelOrder.png");
            // Fixed RGB colors, not taken from the theme, so they look the same in every theme
            // even though they are recreated on each theme change.
            TradePlateBackBrush = new SolidBrush(Color.FromArgb(37, 46, 55));
            SlTpPlatebrush = new SolidBrush(Color.FromArgb(83, 92, 101));
        }
        /// <summary>
        /// On Yes, PlaceChange is started on the thread pool and not awaited, so this method
        /// returns before the request finishes. The cancel or reset delegate it later invokes runs
        /// on that background thread. Any other answer invokes cancel at once. In both cases the
        /// SL/TP controls are collapsed right away, without waiting for a result.
        /// </summary>
        protected void OnConfirmationCallback(MessageBoxResult messageBoxResult)
        {
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                // The task is discarded, so an exception thrown inside PlaceChange does not reach
                // this caller.
                _ = Task.Run(() => PlaceChange());
            }
            else
            {
                cancel?.Invoke();
            }

            tradingObjectController?.CollapseSlTp();
        }
        #region Constants
        protected const string PLACE_CONFIRM = "ConfirmOrderPlacement";
        protected const string MODIFY_CONFIRM = "ConfirmOrderPositionModification";
        protected const string CANCEL_CONFIRM = "ConfirmOrderCancellation";
        /// <summary>
        /// BUTTON_SIZE gives iconRect its 18x18 size.
        /// </summary>
        protected const int BUTTON_SIZE = 18;
        protected const int CLOSE_BUTTON_PADDING = 5;
        #endregion
        #region Fields
        /// <summary>
        /// Set to null by Dispose; this is the only per-instance cleanup.
        /// </summary>
        public ChartTradingToolsRenderer myRenderer;
        /// <summary>
        /// iconRect starts at the origin with button size. The other hit rectangles start as
        /// Rectangle.Empty (zero size) until they are assigned a location.
        /// </summary>
        protected Rectangle iconRect = new(0, 0, BUTTON_SIZE, BUTTON_SIZE);
        protected Rectangle infoRect = Rectangle.Empty;
        protected Rectangle actionButton = Rectangle.Empty;
        protected Rectangle collapseButton = Rectangle.Empty;

        //Position buttons
        protected Rectangle trailingButton = Rectangle.Empty;
        protected Rectangle removeButton = Rectangle.Empty;

        /// <summary>
        /// Must be set before a confirmation is answered. PlaceChange picks place or modify from
        /// its Type, and GetConfirmationMessageText builds its prompt from OrderType.
        /// </summary>
        protected OrderRequestParameters orderParameters;

        /// <summary>
        /// cancel runs when the user declines or when the submit succeeds; reset runs when the
        /// submit fails.
        /// </summary>
        protected Action cancel;
        protected Action reset;

        /// <summary>
        /// Static, so all tool instances share one object per field, and Instance_ThemeChanged
        /// replaces them together.
        /// </summary>
        public static Pen orderGrayPen;
        public static SolidBrush SlTpPlatebrush;
        public static SolidBrush grayBrush;
        public static SolidBrush buyBrush;
        public static SolidBrush sellBrush;
        public static SolidBrush buyBrushHover;
        public static SolidBrush sellBrushHover;

        public static SolidBrush buyBrush80PercentOpacity;
        public static SolidBrush sellBrush80PercentOpacity;
        public static Pen buyPen50PercentOpacity;
        public static Pen sellPen50PercentOpacity;
        public static Pen buyPen;
        public static Pen sellPen;
        public static Pen buy80PercentOpacityPen;
        public static Pen sell80PercentOpacityPen;
        public static Pen bindLinePen;
        public static Brush TextBrush; // shared static disposable object, should NOT be disposed alone in a Tool instance
        public static Brush TradePlateBackBrush;
        public static Font tradeFont;

        public static Image buyTradeImageActive;
        public static Image sellTradeImageActive;
        public static Image buyTradeImage;
        public static Image sellTradeImage;

        public static Image buyPositionImageActive;
        public static Image sellPositionImageActive;
        public static Image buyPositionImage;
        public static Image sellPositionImage;

        public static Image buyOrderImageActive;
        public static Image sellOrderImageActive;
        public static Image buyOrderImage;
        public static Image sellOrderImage;
        public static Image grayOrderImage;

        /// <summary>
        /// "new" hides inherited members of the same name, so code typed as this class sees these
        /// images.
        /// </summary>
        public new static Image buyBackground;
        public new static Image sellBackground;

        public static Image buyBackgroundActive;
        public static Image sellBackgroundActive;
        public static Image profitBackground;
        public static Image lossBackground;
        public static Image grayBackground;

        public static Image slBuyImage;
        public static Image slSellImage;
        public static Image tpBuyImage;
        public static Image tpSellImage;
        public static Image slGrayImage;
        public static Image tpGrayImage;
        public static Image slGrayImageActive;
        public static Image tpGrayImageActive;
        public static Image slBuyImageActive;
        public static Image slSellImageActive;
        public static Image tpBuyImageActive;
        public static Image tpSellImageActive;

        public static Image actionImage;
        public static Image trailingImage;
        public static Image closePositionImage;
        public static Image cancelOrderImage;
        #endregion
        #region Methods
        /// <summary>
        /// Returns null when OrderType is null. The lot-display setting is unboxed with a cast, so
        /// a missing or non-bool setting value throws here.
        /// </summary>
        protected virtual string GetConfirmationMessageText() => orderParameters.OrderType?.GetConfirmMessage(orderParameters, new FormatSettings
        {
            DisplayQuantityInLots = (bool)Application.Instance.Settings.GetSettingValue("Display quantity in lots")
        });

        public abstract List<string> DescriptionText();

        /// <summary>
        /// Only when the base class accepts the activation, this stores the part under the cursor
        /// as MouseDownHover and keeps the press Y in currTouchPoint, for later drag handling.
        /// </summary>
        public override bool ProcessActivate(int x, int y, Rectangle screenRect)
        {
            if (base.ProcessActivate(x, y, screenRect))
            {
                ((OrderToolSelection)base.selection).MouseDownHover = GetCurrentSelection(x, y);
                currTouchPoint.Y = y;
                return true;
            }
            return false;
        }
        public abstract void Updated();

        internal override void OnSelectionStateChanged(SelectionState state)
        {
        }

        /// <summary>
        /// Requests a redraw only when the hovered part changes. Moving within the same part, for
        /// example along the line, causes no repaint.
        /// </summary>
        internal override void ProcessMouseMove(ChartMouseNativeEventArgs a)
        {
            ToolSelectionType ht = GetCurrentSelection(a.Location.X, a.Location.Y);
            if (((OrderToolSelection)base.selection).CurrentHover != ht)
            {
                ((OrderToolSelection)base.selection).CurrentHover = ht;
                a.NeedRedraw = true;
            }
        }
        /// <summary>
        /// Same rule as mouse move: while dragging, the hover target is updated and a repaint is
        /// requested only when it changes.
        /// </summary>
        internal override void ProcessMouseDrag(ChartMouseNativeEventArgs a)
        {
            ToolSelectionType ht = GetCurrentSelection(a.Location.X, a.Location.Y);
            if (((OrderToolSelection)base.selection).CurrentHover != ht)
            {
                ((OrderToolSelection)base.selection).CurrentHover = ht;
                a.NeedRedraw = true;
            }
        }
        /// <summary>
        /// Clears the hover when the cursor leaves; a redraw is requested only if something was
        /// hovered.
        /// </summary>
        internal override void ProcessMouseLeave(ChartMouseNativeEventArgs a)
        {
            if (((OrderToolSelection)base.selection).CurrentHover != ToolSelectionType.None)
            {
                ((OrderToolSelection)base.selection).CurrentHover = ToolSelectionType.None;
                a.NeedRedraw = true;
            }
        }

        /// <summary>
        /// Trading tools set no special cursor by default; subclasses may override this.
        /// </summary>
        internal virtual NativeCursors ProcessGetMouseCursor(ChartMouseNativeEventArgs a)
        {
            return NativeCursors.None;
        }

        /// <summary>
        /// Icon and Collapse share one tooltip, which depends on the current Collapsed state. Line,
        /// Info, Remove and None give no tooltip (null).
        /// </summary>
        internal virtual string ProcessGetMouseCursorToolTip(ChartMouseNativeEventArgs a)
        {
            switch (((OrderToolSelection)base.selection).CurrentHover)
            {
                case ToolSelectionType.Icon:
                case ToolSelectionType.Collapse:
                    return Collapsed ? "Expand" : "Collapse";
                case ToolSelectionType.Action:
                    return "Additional action";
                case ToolSelectionType.Trailing:
                    return "Trailing action";
                case ToolSelectionType.SL:
                    return "Drag & drop to change SL";
                case ToolSelectionType.TP:
                    return "Drag & drop to change TP";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only drops the renderer reference. The static pens, brushes and images are shared by all
        /// tools and are left alone.
        /// </summary>
        public override void Dispose() => myRenderer = null;
        public abstract void CancelMoving();
        protected enum ToolSelectionType { None, Line, Icon, SL, TP, Action, Collapse, Info, Trailing, Remove }

        /// <summary>
        /// MouseDownHover holds the part under the cursor at the last accepted press; CurrentHover
        /// follows the pointer on move, drag and leave.
        /// </summary>
        protected class OrderToolSelection : Selection
        {
            public ToolSelectionType MouseDownHover;
            public ToolSelectionType CurrentHover;

            public OrderToolSelection(ToolView tool) : base(tool) { }
        }
        protected abstract ToolSelectionType GetCurrentSelection(int x, int y);
        protected abstract void ResetMouse();
        protected void ShowLockTradingMessage()
            => Application.Instance.Notifications.ShowNotification("Trading", "A different order is being opened.\nPlease close the", "Trading lock",
                NativeWindowDefaultPositionType.CenterScreen, null);
        /// <summary>
        /// Asks Core for the PnL of this order's symbol, account, price, side and total quantity,
        /// and returns NetPnL as text formatted for the current culture.
        /// </summary>
        public static string FuturesSlTp(Order order, double offset)
        {
            double rawPnL = Core.Instance.CalculatePnL(new PnLRequestParameters
            {
                Symbol = order.Symbol,
                Account = order.Account,
                OpenPrice = order.Price,
                Side = order.Side,
                Quantity = order.TotalQuantity
            }).NetPnL;
            return rawPnL.ToString();
        }
        /// <summary>
        /// Returns the position's own NetPnL as text formatted for the current culture, without
        /// calling Core.
        /// </summary>
        public static string FuturesSlTp(Position position, double offset)
        {
            double rawPnL = position.NetPnL;
            return rawPnL.ToString();
        }
        protected override int MinDistanceForStartMoving => 5;
        protected static Font IconsFont;
        /// <summary>
        /// Private-use code points drawn with IconsFont.
        /// </summary>
        protected const string PositionIconGlyph = "\uE93D";
        protected const string OrderIconGlyph = "\uE93B";
        protected const string CloseCrossGlyph = "\uE900";
        protected const string AdditionalActionsGlyph = "\uE921";
        #endregion
        public abstract bool Collapsed { get; set; }

        /// <summary>
        /// Runs on the thread pool, started from OnConfirmationCallback. RequestType.PlaceOrder
        /// sends a place request; every other Type is sent as a modify. Because "as" is used,
        /// parameters of a non-matching subclass reach Core as null.
        /// </summary>
        private void PlaceChange()
        {
            TradingOperationResult result;
            if (orderParameters.Type == RequestType.PlaceOrder)
            {
                result = Core.Instance.PlaceOrder(orderParameters as PlaceOrderRequestParameters);
            }
            else
            {
                result = Core.Instance.ModifyOrder(orderParameters as ModifyOrderRequestParameters);
            }

            // Success invokes cancel, which is the same delegate used when the user declines. Any
            // other status invokes reset instead.
            if (result.Status == TradingOperationResultStatus.Success)
            {
                cancel?.Invoke();
            }
            else
            {
                reset?.Invoke();
            }
        }
    }
}
