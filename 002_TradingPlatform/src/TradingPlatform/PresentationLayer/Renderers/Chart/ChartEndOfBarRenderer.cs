/*
 * Draws a small floating trading panel over a chart and, once armed, places one order when the
 * chart's history series reports a new item, pricing it from the bar one step back from the end.
 * Draw lays out a fixed set of rectangular zones each frame. The mouse handlers hit-test those
 * same zones to drag the panel, track hover state and run each zone's click action, which toggles
 * state or opens a menu or numeric editor that writes back into the panel's fields. Changes to the
 * instrument, account or trading status rebuild the offered order types and disarm the panel.
 * Panel position and choices round-trip through hidden Settings items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Renders a chart panel that places an order when the current bar closes.
    /// </summary>
    public class ChartEndOfBarRenderer : ChartBaseRenderer, ITradingStatusListener, IAsyncTickListener, IInstrumentableRenderer
    {
        /// <summary>
        /// Chart whose series replacements drive the history subscription; also used for redraw
        /// requests and screen-coordinate conversion.
        /// </summary>
        private Chart _mainChart;
        /// <summary>
        /// Source of the base order request that Buy_Sell fills with the panel's side, type,
        /// quantity and price.
        /// </summary>
        private IGetOrderParameters _chartPanelContext;
        /// <summary>
        /// Backing field for HoveredZone; the mouse-move handler also compares against it directly.
        /// </summary>
        private BoundingZoneActiveZove _hovered;
        private Symbol _instrument;
        private Account _account;
        private Side _side;
        /// <summary>
        /// Offset passed with the base price to the symbol's CalculatePrice; shown in the panel
        /// with a "Tics" suffix and edited as an integer between -1,000,000 and 1,000,000.
        /// </summary>
        private int _1priceOffset;
        private BasePriceType _rangeValueFrom;
        private bool _minimized;
        /// <summary>
        /// Armed flag, set by the toggle zone. It is cleared by UpdateAllowTrading, series
        /// replacement and Dispose, and by the history handler just before it places an order, so
        /// one arming yields at most one order.
        /// </summary>
        private bool _activated;
        /// <summary>
        /// Series currently subscribed for NewHistoryItem; null when the cached series is missing
        /// or uses the one-tick period.
        /// </summary>
        private HistoricalData _HistoricalDataRange;
        /// <summary>
        /// SizeAll while a drag started on the title handle is in progress; ProcessMouseMove uses
        /// it to choose between moving the panel and hover tracking.
        /// </summary>
        private NativeCursors _cursor;
        private BoundingZoneActiveZove HoveredZone
        {
            get => _hovered;
            set
            {
                // Skipping same-reference assignments keeps the Hovered flag stable. Otherwise the
                // old zone is cleared before the new one is flagged, so at most one zone shows
                // hover through this property.
                if (ReferenceEquals(value, _hovered))
                    return;

                if (_hovered != null)
                    _hovered.Hovered = false;

                _hovered = value;

                if (_hovered != null)
                    _hovered.Hovered = true;
            }
        }


        /// <summary>
        /// Gap in pixels between zones and around the panel edge, used throughout the layout in
        /// Draw.
        /// </summary>
        private const int _LogicCanvas = 5;
        /// <summary>
        /// Flipped by OnTickAsync on each async tick; Draw uses it to alternate the close icon's
        /// color while the panel is armed.
        /// </summary>
        private bool _blinkStatus = false;
        private SolidBrush _backgroundBrush;
        private SolidBrush _backgroundSecondaryBrush;
        private SolidBrush _accentBrush;
        private SolidBrush _borderBrush;
        private SolidBrush _primaryBrush;
        private SolidBrush _activeTextBrush;
        private SolidBrush _accentTextBrush;
        private SolidBrush _hintBrush;
        private Pen _borderPen;
        private Pen _accentPen;

        private const string _rightArrowIcon = "\uE949";

        private const string _fallingArrowIcon = "\uE966";

        /// <summary>
        /// Pointer offset from the drag handle's top-left corner, captured on mouse down so the
        /// panel keeps its grip point while moving.
        /// </summary>
        private Point _dragOffset;

        /// <summary>
        /// Zones are long-lived objects whose Box is rewritten in every Draw; hover and click code
        /// compares them by reference.
        /// </summary>
        private BoundingZoneActiveZove StartTradezone = new BoundingZoneActiveZove();

        private BoundingZoneActiveZove RectZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove ResetZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove SideZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove OrderTypeZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove RangeStyleZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove QuantityZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove SystemZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove TiccZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove TypeZove = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove minimizeZone = new BoundingZoneActiveZove();
        private BoundingZoneActiveZove SignalZone = new BoundingZoneActiveZove();

        private Font _fontRegulare = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.Regular1125F;
        private Font _fontItailc = new Font(TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.Regular1125F, FontStyle.Underline);
        private string _daySell = "S";
        private string _dayBuy = "B";
        private string _start = "Start";
        private Rectangle _bounds = Rectangle.Empty;
        private Point _lastMove = Point.Empty;
        /// <summary>
        /// -1 means no position yet, and GetFinalPoint then chooses a default. Set by dragging and
        /// by the Settings setter.
        /// </summary>
        private int _0movX = -1;
        private int _0movY = -1;
        private List<OrderType> _availableOrderTypes = new List<OrderType>();
        /// <summary>
        /// Stored in lots: the quantity editor divides by LotSize on apply when the chart does not
        /// display lots.
        /// </summary>
        private double _quantity = 1;


        /// <summary>
        /// Changing the instrument or account recomputes trading permission and order types, which
        /// also disarms the panel.
        /// </summary>
        public Symbol Instrument { get => _instrument; set { _instrument = value; UpdateAllowTrading(); } }
        public Account Account { get => _account; set { _account = value; UpdateAllowTrading(); } }
        private Side Side { get => _side; set => _side = value; }
        private int PriceOffset { get => _1priceOffset; set => _1priceOffset = value; }
        private BasePriceType BasePriceType { get => _rangeValueFrom; set => _rangeValueFrom = value; }
        private bool Minimized { get => _minimized; set => _minimized = value; }
        private bool Activated { get => _activated; set => _activated = value; }
        internal Rectangle FullRectangle { get => RectZone.Box; }
        private OrderType SelectedOrderType { get => _selectedOrderType; set => _selectedOrderType = value; }
        private bool _allowTradingUI = true;
        private TradingStatus _tradingStatus;

        /// <summary>
        /// True only when both the permission computed by UpdateAllowTrading and the last global
        /// trading status allow it.
        /// </summary>
        private bool AllowTrading => _allowTradingUI && _tradingStatus == TradingStatus.Enabled;

        private double Quantity { get => _quantity; set => _quantity = value; }


        public bool AllowTrackCursor
        {
            // True before any mouse move is recorded or while the pointer is outside the panel
            // rectangle.
            get => _lastMove.IsEmpty || !FullRectangle.Contains(_lastMove);
        }

        private OrderType _selectedOrderType;

        /// <summary>
        /// Creates new instance of <see cref="ChartEndOfBarRenderer"/> according to specified chart and chart panel context.
        /// </summary>
        /// <param name="chart">Reference to chart for which created command.</param>
        /// <param name="chartPanelContext">Interface that allows get/set chart panel parameters.</param>
        public ChartEndOfBarRenderer(Chart chart, IGetOrderParameters chartPanelContext)
        {
            // Subscribing here means the history subscription follows each series the chart swaps
            // in; Dispose removes this handler.
            _chartPanelContext = chartPanelContext;
            _mainChart = chart;
            _mainChart.OnReplaceCacheItemSeries += new Action<ChartCashItemSeries>(CashSeriesReplaced);
            // Click wiring: the Quantity zone opens the quantity editor, the RangeStyle zone the
            // offset editor, the Ticc zone the base-price menu, the OrderType zone the order-type
            // menu and the Side zone the side menu. The Signal zone arms or disarms, and minimize
            // toggles the layout.
            minimizeZone.BoundingClick = new Action(MinimizeClicked);
            SignalZone.BoundingClick = new Action(SignalClicked);
            SideZone.BoundingClick = new Action(SideZoneClicked);
            TiccZone.BoundingClick = new Action(TicksClickedTime);
            QuantityZone.BoundingClick = new Action(StarteClicked);
            RangeStyleZone.BoundingClick = new Action(RangeStyleClickedTime);
            OrderTypeZone.BoundingClick = new Action(OrderTypeClicked);
            Localize();
        }

        #region Draw        
        /// <summary>
        /// Draws the panel using given <see cref="Graphics"/> instance.
        /// </summary>
        /// <param name="gr">A <see cref="Graphics"/> instance.</param>        
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible)
                return;
            try
            {
                #region Set Params
                // Direct cast: a non-null argument of another type throws and lands in the silent
                // catch below, like any other drawing failure.
                ChartRendererDrawingAdvancedParams advParamsConverted = (ChartRendererDrawingAdvancedParams)advParams;
                if (advParamsConverted == null) return;

                base.Draw(gr, window, windowsContainer, advParams);

                // The panel is kept inside the main window's client area minus 25 pixels at the
                // bottom; drag clamping reads this same rectangle.
                _bounds = advParamsConverted.EvnorixChart.MainWindow.ClientRectangle;
                _bounds.Height -= 25;

                int couttingBounds = 115;
                int heightButton = 20;
                bool isMarketOrder = SelectedOrderType != null && (SelectedOrderType.Behavior == OrderTypeBehavior.Market);
                // Heights are chosen so the bottom row fits. Minimized shows only the 20-pixel
                // title row; market orders need 112 and other types 166, as traced at the reset
                // row below.
                int height = Minimized ? heightButton : isMarketOrder ? 112 : 166;

                // Must run after _bounds is set because GetFinalPoint clamps against it.
                Point point = GetFinalPoint(new Size(couttingBounds, height));

                int commonSize = 50;
                int logic_canvas = _LogicCanvas;
                int shift = 100 + logic_canvas;
                // Two 50-pixel columns: with panel X at 0, column 1 spans 5–55 and column 2 spans
                // 60–110, leaving a 5-pixel right margin in the 115-wide panel.
                int x_StartCol1 = point.X + logic_canvas;
                int x_StartCol2 = point.X + logic_canvas + commonSize + logic_canvas;


                RectZone.Box.X = point.X;
                RectZone.Box.Y = point.Y;
                RectZone.Box.Width = couttingBounds;
                RectZone.Box.Height = height;
                // Drag handle: the title strip minus the 20-pixel minimize button and the 5-pixel
                // gap, 90 pixels wide and 18 high.
                SystemZone.Box = new Rectangle(point.X, point.Y, couttingBounds - logic_canvas - heightButton, 18);
                int titleOffset = point.Y;
                StartTradezone.Box = new Rectangle(point.X + heightButton, titleOffset, couttingBounds - heightButton - heightButton, heightButton);
                minimizeZone.Box = new Rectangle(point.X + couttingBounds - heightButton, titleOffset, heightButton, heightButton);
                titleOffset += heightButton + logic_canvas;

                SideZone.Box = new Rectangle(x_StartCol1, titleOffset, commonSize, heightButton);
                QuantityZone.Box = new Rectangle(x_StartCol2, titleOffset, commonSize, heightButton);
                titleOffset += heightButton + logic_canvas + 2;

                OrderTypeZone.Box = new Rectangle(x_StartCol1, titleOffset, shift, heightButton);

                if (isMarketOrder)
                {
                    // Empty boxes contain no point, so GetZone cannot return these zones for
                    // market orders.
                    RangeStyleZone.Box = TypeZove.Box = TiccZone.Box = Rectangle.Empty;
                }
                else
                {
                    titleOffset += heightButton + logic_canvas + 2;
                    RangeStyleZone.Box = new Rectangle(x_StartCol1, titleOffset, commonSize, heightButton);
                    TypeZove.Box = new Rectangle(x_StartCol2, titleOffset, commonSize, heightButton);
                    titleOffset += heightButton + logic_canvas + 2;
                    TiccZone.Box = new Rectangle(x_StartCol1, titleOffset, shift, heightButton);
                }
                titleOffset += 2 * logic_canvas;

                titleOffset += heightButton + logic_canvas;
                // Worked offsets from the panel top: title 0, side row 25, order type row 52.
                // Market jumps to 52+10+25=87, giving a reset row of 87–107 within height 112.
                // Other types add rows at 79 and 106, then 141, giving 141–161 within 166.
                ResetZone.Box = new Rectangle(x_StartCol1, titleOffset, commonSize, heightButton);
                // The toggle sits right-aligned in the row at x = col1 + 105 - 40, so with panel X
                // at 0 it spans 70–110.
                SignalZone.Box = new Rectangle(x_StartCol1 + (shift - (2 * heightButton)), titleOffset, 2 * heightButton, heightButton);
                #endregion

                #region Draw
                UI.UI.DrawBackgroundBounding(gr,
                    RectZone.Box,
                    8,
                    null,
                    _backgroundBrush,
                    ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                    new Pen(_accentBrush)
                );

                // Close icon glyph. While armed, with trading allowed and the risk guard not
                // active, it alternates between the success color and the normal text color as
                // _blinkStatus flips.
                gr.DrawString(IconsFont.Close, TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont16,
                  Activated && _blinkStatus && _allowTradingUI && _tradingStatus != TradingStatus.RiskGuardActive
                    ? new SolidBrush(ThemeManager.Instance.CurrentTheme.SuccessColor)
                    : _primaryBrush,
                  point.X + 10, point.Y + 11, Utils.StringFormatCenterCenter);

                // Drawn in the active color while the minimize zone is hovered.
                gr.DrawString(IconsFont.Next, TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont18, ReferenceEquals(HoveredZone, minimizeZone) ? _activeTextBrush : _primaryBrush, point.X + couttingBounds - 10, point.Y + 11, Utils.StringFormatCenterCenter);

                DrawCommonButton(gr, StartTradezone, _daySell);

                if (!Minimized)
                {
                    //draw side
                    DrawzzList(gr, SideZone, Side.ToString());

                    DrawButton(gr, QuantityZone, Quantity.ToString() + "Qty");

                    DrawzzList(gr, OrderTypeZone, SelectedOrderType != null ? SelectedOrderType.Name : string.Empty);

                    if (!isMarketOrder)
                    {
                        //draw Offset
                        DrawButton(gr, RangeStyleZone, PriceOffset.ToString() + "Tics");

                        DrawCommonButton(gr, TypeZove, _dayBuy);

                        DrawzzList(gr, TiccZone, EnumExtensions.GetDescription(BasePriceType));
                    }

                    gr.DrawLine(new Pen(_backgroundSecondaryBrush.Color), x_StartCol1, ResetZone.Box.Top - logic_canvas - 2,
                        x_StartCol1 + shift, ResetZone.Box.Top - logic_canvas - 2);

                    if (_tradingStatus == TradingStatus.RiskGuardActive)
                    {
                        // ResetZone.Box is a fresh Rectangle each Draw, so widening it to the full
                        // 105-pixel row and growing it here does not accumulate across frames.
                        ResetZone.Box.Width = shift;
                        ResetZone.Box.Y -= 2;
                        ResetZone.Box.Height += 5;
                        DrawCommonButton(gr, ResetZone, "Start after risk guardian restart");
                    }
                    else if (!_allowTradingUI)
                    {
                        ResetZone.Box.Width = shift;
                        ResetZone.Box.Y -= 2;
                        ResetZone.Box.Height += 5;
                        DrawCommonButton(gr, ResetZone, "Trading is prohibited");
                    }
                    else
                    {
                        // The toggle appears only when trading is allowed; GetZone applies the
                        // same conditions, so a hidden toggle is not clickable.
                        DrawCommonButton(gr, ResetZone, _start);
                        DrawBoolean(gr, SignalZone, Activated);
                    }
                }
                #endregion

            }
            catch
            {
            }
        }

        private void DrawCommonButton(Graphics gr, BoundingZoneActiveZove rect, string text)
        {
            // Plain label with no hover styling; used for zones that have no click action.
            gr.DrawString(text, _fontRegulare, _primaryBrush, (RectangleF)rect.Box, Utils.StringFormatNearCenter);
        }

        private void DrawButton(Graphics gr, BoundingZoneActiveZove rect, string text)
        {
            // Clickable text zone: hover color while hovered, accent text color otherwise.
            if (ReferenceEquals(HoveredZone, rect))
            {
                gr.DrawString(text, _fontRegulare, _hintBrush, (RectangleF)rect.Box, Utils.StringFormatNearCenter);
            }
            else
            {
                gr.DrawString(text, _fontRegulare, _accentTextBrush, (RectangleF)rect.Box, Utils.StringFormatNearCenter);
            }
        }

        private void DrawzzList(Graphics gr, BoundingZoneActiveZove rect, string text)
        {
            // Framed list selector; the frame uses the accent pen while hovered.
            UI.UI.DrawBackgroundBounding(gr,
                rect.Box,
                4,
                null,
                _backgroundBrush,
                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                ReferenceEquals(HoveredZone, rect) ? _accentPen : _borderPen
            );
            Rectangle rectattt = rect.Box;
            // The text area loses 25 pixels on the right for the arrow glyph, which is drawn 10
            // pixels in from the right edge, and is shifted 5 pixels from the left.
            rectattt.Width -= 25;
            rectattt.X += 5;
            gr.DrawString(text, _fontRegulare, ReferenceEquals(HoveredZone, rect) ? _activeTextBrush : _primaryBrush, (RectangleF)rectattt, Utils.StringFormatNearCenter);

            gr.DrawString(IconsFont.Next, TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont18, _primaryBrush, rect.Box.Right - 10, rect.Box.Y + 12, Utils.StringFormatCenterCenter);
        }

        private void DrawBoolean(Graphics gr, BoundingZoneActiveZove zone, bool val)
        {
            Rectangle rect = zone.Box;
            // The switch track is 40 wide regardless of the zone; after Inflate(-1,-1) a 40x20
            // zone becomes 38x18. The knob starts 20 wide, Inflate(-5,-4) leaves it 10x10, and it
            // moves 20 pixels right when true.
            rect.Width = 40;
            rect.Inflate(-1, -1);
            gr.FillRectangle(_backgroundSecondaryBrush, rect);
            Rectangle rectVal = rect;
            rectVal.Width = 20;
            rectVal.Inflate(-5, -4);
            if (val)
                rectVal.X += 20;
            gr.FillRectangle(val ? _accentTextBrush : _primaryBrush, rectVal);
        }

        #endregion

        #region Process Methods
        /// <summary>
        /// Processes mouse down action.
        /// </summary>
        /// <param name="e">A <see cref="ChartMouseNativeEventArgs"/> with event data.</param>
        /// <returns>true if need to redraw chart.</returns>
        public override bool ProcessMouseDown(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
        {
            // Reset on every mouse down so a drag never outlives the press that started it.
            _cursor = NativeCursors.Default;

            if (e.Button != NativeMouseButtons.Left || !Visible)
                return base.ProcessMouseDown(e);

            if (SystemZone.Box.Contains(e.Location))
            {
                // Example: with the handle at (300,500) and a press at (320,505), (20,5) is
                // stored, so the panel's corner stays 20 and 5 pixels from the pointer while
                // dragging.
                _dragOffset = new Point(e.Location.X - SystemZone.Box.Left, e.Location.Y - SystemZone.Box.Top);
                _cursor = NativeCursors.SizeAll;
                // Capturing the mouse keeps move events coming to the renderer if the pointer
                // leaves the panel mid-drag.
                e.NeedMouseCapture = true;
                return true;
            }

            // Presses anywhere else inside the panel are consumed so the chart underneath does not
            // react.
            if (FullRectangle.Contains(e.Location))
                return true;

            return base.ProcessMouseDown(e);
        }

        /// <summary>
        /// Processes mouse move action.
        /// </summary>
        /// <param name="e">A <see cref="ChartMouseNativeEventArgs"/> with event data.</param>
        /// <returns>true if need to redraw chart.</returns>
        public override bool ProcessMouseMove(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
        {
            // Recorded before the visibility check so AllowTrackCursor reflects the latest pointer
            // even while hidden.
            _lastMove = e.Location;

            if (!Visible)
                return false;

            if (_cursor == NativeCursors.SizeAll)
            {
                // Only the stored position changes here; the next Draw picks it up through
                // GetFinalPoint.
                SetLocationForMove(e.Location);
                e.NeedRedraw = true;
                return true;
            }
            else
            {
                var hovered = GetZone(e.Location);
                if (!ReferenceEquals(hovered, _hovered))
                {
                    HoveredZone = hovered;
                    e.NeedRedraw = true;
                }
            }

            // Moves over the panel are consumed, keeping the chart from handling them.
            if (FullRectangle.Contains(e.Location))
                return true;

            return base.ProcessMouseMove(e);
        }

        internal override NativeCursors GetCursor(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs eventArgs)
        {
            // Move cursor over the drag handle; default cursor elsewhere in the panel.
            if (SystemZone.Box.Contains(eventArgs.Location))
                return NativeCursors.SizeAll;
            else if (FullRectangle.Contains(eventArgs.Location))
                return NativeCursors.Default;

            return base.GetCursor(eventArgs);
        }

        /// <summary>
        /// Processes mouse up action.
        /// </summary>
        /// <param name="e">A <see cref="ChartMouseNativeEventArgs"/> with event data.</param>
        /// <returns>true if need to redraw chart.</returns>
        public override bool ProcessMouseUp(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left || !Visible)
                return base.ProcessMouseDown(e);

            // Ending the press ends any drag.
            _cursor = NativeCursors.Default;
            return base.ProcessMouseUp(e);
        }


        /// <summary>
        /// Processes mouse click action.
        /// </summary>
        /// <param name="e">A <see cref="ChartMouseNativeEventArgs"/> with event data.</param>
        /// <returns>true if need to redraw chart.</returns>
        public override bool ProcessMouseClick(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left || !Visible)
                return base.ProcessMouseDown(e);
            // Clicks outside any active zone, or on the title, start text, reset row or drag
            // handle, find no zone and run nothing.
            var zone = GetZone(e.Location);

            zone?.BoundingClick?.Invoke();

            return base.ProcessMouseClick(e);
        }

        /// <summary>
        /// Processes mouse leave events.
        /// </summary>
        /// <param name="e">A <see cref="NativeMouseEventArgs"/> with event data.</param>
        public override void ProcessMouseLeave(NativeMouseEventArgs e)
        {
            base.ProcessMouseLeave(e);

            // Clears the hover flag so no zone stays highlighted after the pointer leaves.
            HoveredZone = null;
        }

        private void SetLocationForMove(Point newLocation)
        {
            // Here y carries the horizontal coordinate and x the vertical one, and each is clamped
            // to _bounds on both sides. Example: with bounds 0–800 wide, pointer X 750 and offset
            // 10 give 740; 740+115 exceeds 800, so 685 is stored.
            int y = newLocation.X - _dragOffset.X;
            int x = newLocation.Y - _dragOffset.Y;

            if (y < _bounds.Left)
                y = _bounds.Left;
            else if (y + RectZone.Box.Width > _bounds.Right)
                y = _bounds.Right - RectZone.Box.Width;

            if (x < _bounds.Top)
                x = _bounds.Top;
            else if (x + RectZone.Box.Height > _bounds.Bottom)
                x = _bounds.Bottom - RectZone.Box.Height;

            _0movX = y;
            _0movY = x;
        }
        #endregion

        #region IBaseRenderer Members

        /// <summary>
        /// Notifies the current theme has changed. Override this method to change theme dependent settings.
        /// </summary>
        /// <param name="applyToTable"></param>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // Draw reads these brushes and pens, so they are built here from the current theme;
            // new instances replace the old ones on each theme change.
            _backgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            _backgroundSecondaryBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            _accentBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            _borderBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBorderColor);
            _primaryBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            _activeTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
            _accentTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
            _hintBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
            _borderPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryBorderColor);
            _accentPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
        }

        /// <summary>
        /// Gets the context menu for the panel.
        /// </summary>
        /// <param name="e">A <see cref="NativeMouseEventArgs"/> with event data.</param>
        /// <param name="chart">A <see cref="ChartBase"/> object for which the menu will be opened.</param>
        /// <returns><see cref="NativeContextMenu"/> object.</returns>
        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
            // Inside the panel, the chart's normal menu is replaced by a single item built from
            // the end-of-bar command, with the close click type and its text replaced.
            if (Visible && RectZone.Box.Contains(e.Location))
            {
                var command = new ShowEndOfBarChartCommand(_mainChart).ToNativeMenuItem(_mainChart.CommandProcessor, NativeMenuClickType.Close);
                command.Text = loc._("Disable EOBT");
                return new NativeContextMenu(Array.Empty<NativeMenuItem>()) { Items = new List<NativeMenuItem>() { command } };
            }

            return base.GetContextMenu(e, chart);
        }

        /// <summary>
        /// Gets or sets renderer <see cref="SettingItem"/> (item for renderer settings form).
        /// </summary>
        /// <see cref="SettingItem"/>
        public override IList<SettingItem> Settings
        {
            get
            {
                // All items are hidden in settings dialogs and serve only to persist panel state;
                // enums are stored as their integer values.
                IList<SettingItem> settings = base.Settings;

                settings.Add(new SettingItemInteger("Bounding X", _0movX, 0)
                {
                    VisibilityMode = VisibilityMode.HideAll
                });

                settings.Add(new SettingItemInteger("Bounding Y", _0movY, 0)
                {
                    VisibilityMode = VisibilityMode.HideAll
                });

                settings.Add(new SettingItemBoolean("Minimized", _minimized, 0)
                {
                    VisibilityMode = VisibilityMode.HideAll
                });

                settings.Add(new SettingItemInteger("Side", (int)Side, 0)
                {
                    VisibilityMode = VisibilityMode.HideAll
                });

                settings.Add(new SettingItemInteger("Base", (int)BasePriceType, 0)
                {
                    VisibilityMode = VisibilityMode.HideAll
                });

                settings.Add(new SettingItemDouble("Qty", Quantity, 0)
                {
                    VisibilityMode = VisibilityMode.HideAll
                });

                settings.Add(new SettingItemInteger("Offset", _1priceOffset, 0)
                {
                    VisibilityMode = VisibilityMode.HideAll
                });

                // Omitted when no order type is selected, so the setter's lookup is skipped.
                if (SelectedOrderType != null)
                    settings.Add(new SettingItemString("Order Type Id", SelectedOrderType.Id, 0)
                    {
                        VisibilityMode = VisibilityMode.HideAll
                    });
                return settings;
            }
            set
            {
                // Each item is optional; a missing item leaves the current value unchanged.
                base.Settings = value;
                var bound_x = value.GetItemByPath(new string[] { "Bounding X" });
                if (bound_x != null)
                {
                    _0movX = (int)bound_x.Value;
                }
                var bound_y = value.GetItemByPath(new string[] { "Bounding Y" });
                if (bound_y != null)
                {
                    _0movY = (int)bound_y.Value;
                }
                var isMin = value.GetItemByPath(new string[] { "Minimized" });
                if (isMin != null)
                {
                    Minimized = (bool)isMin.Value;
                }
                var side = value.GetItemByPath(new string[] { "Side" });
                if (side != null)
                {
                    Side = (Side)(int)side.Value;
                }
                var bp = value.GetItemByPath(new string[] { "Base" });
                if (bp != null)
                {
                    BasePriceType = (BasePriceType)(int)bp.Value;
                }
                var quantity = value.GetItemByPath(new string[] { "Qty" });
                if (quantity != null)
                {
                    Quantity = (double)quantity.Value;
                }
                var off = value.GetItemByPath(new string[] { "Offset" });
                if (off != null)
                {
                    PriceOffset = (int)off.Value;
                }

                var tortyp = value.GetItemByPath(new string[] { "Order Type Id" });
                if (tortyp != null)
                {
                    // Resolved against the current instrument's allowed order types; with no
                    // instrument yet it becomes null. A later Instrument assignment runs
                    // UpdateAllowTrading, which replaces a selection that is not among the offered
                    // types with the first offered one.
                    SelectedOrderType = Instrument?.GetAlowedOrderTypes(OrderTypeUsage.ORDER_DIALOG).FirstOrDefault(
                            x => x.Id == (string)tortyp.Value);
                }
            }
        }


        /// <summary>
        /// Reloads the localized texts of the panel.
        /// </summary>
        public override void Localize()
        {
            base.Localize();
            // Text drawn on the title row and in the non-market middle row.
            _daySell = loc._("S");
            _dayBuy = loc._("B");
            _start = loc._("Start");
        }

        /// <summary>
        /// Releases all resources used by this <see cref="ChartEndOfBarRenderer"/> instance.
        /// </summary>
        public override void Dispose()
        {
            if (_mainChart != null)
                _mainChart.OnReplaceCacheItemSeries -= new Action<ChartCashItemSeries>(CashSeriesReplaced);

            // Disarms so no order can follow disposal.
            _activated = false;
            if (_HistoricalDataRange != null)
                _HistoricalDataRange.NewHistoryItem -= new HistoryEventHandler(_historicalData_NewHistoryItem);
            _HistoricalDataRange = null;

            base.Dispose();
        }

        #endregion


        #region Trading

        private bool Buy_Sell(HistoryItemBar prev_bar, HistoryItemBar current_bar)
        {
            // Any missing input stops before a request is built; the history handler has already
            // disarmed by then.
            if (_instrument == null || _HistoricalDataRange == null || prev_bar == null || current_bar == null)
                return false;

            try
            {
                var connectionId = Core.Instance.Connections[_instrument.ConnectionId];
                var orderTypes = connectionId?.BusinessObjects?.OrderTypes;

                OrderType orderType = SelectedOrderType;
                if (orderType == null)
                    return false;

                // The base request comes from the panel context; side, type, quantity and source
                // then overwrite its values.
                var requestParameters = _chartPanelContext.CurrentPlaceOrderParameters(orderType);
                requestParameters.Side = Side;
                requestParameters.OrderTypeId = orderType.Id;
                requestParameters.Quantity = Quantity;
                requestParameters.SendingSource = "Chart";

                double price = 0;

                // Time has no price of its own here and uses the bar's open; any other value
                // leaves the price at 0.
                switch (BasePriceType)
                {
                    case BasePriceType.Close: price = prev_bar.Close; break;
                    case BasePriceType.Open: price = prev_bar.Open; break;
                    case BasePriceType.High: price = prev_bar.High; break;
                    case BasePriceType.Low: price = prev_bar.Low; break;
                    case BasePriceType.Time: price = prev_bar.Open; break;
                    default: break;
                }
                // The symbol applies the offset to the base price. The result becomes the limit
                // price for Limit behavior or the trigger price for Stop behavior; market orders
                // carry neither.
                price = requestParameters.Symbol.CalculatePrice(price, PriceOffset);
                if (orderType.Behavior == OrderTypeBehavior.Limit)
                {
                    requestParameters.Price = price;
                }
                if (orderType.Behavior == OrderTypeBehavior.Stop)
                {
                    requestParameters.TriggerPrice = price;
                }

                // Failing validation shows the reason to the user and places nothing.
                var orderstates = requestParameters.OrderType.ValidateOrderRequestParameters(requestParameters);
                if (orderstates.State == ValidateState.Fail)
                {
                    Application.Instance.Notifications.ShowError(orderstates.Reason);
                    return false;
                }

                // Placement runs on a worker task so the history event thread is not blocked; its
                // result is not observed here.
                Task.Run(() =>
                {
                    Core.Instance.PlaceOrder(requestParameters);
                });
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
            // Also reached after a logged exception, so true does not prove an order was sent.
            return true;
        }

        private void UpdateAllowTrading()
        {
            try
            {
                // Any change in instrument, account or status disarms the panel before permissions
                // are recomputed.
                _activated = false;
                bool allowTrading = true;

                if (_instrument == null)
                    allowTrading = false;
                else
                {
                    try
                    {
                        // Trading is refused when the instrument and account belong to different
                        // connections, unless the instrument uses the default connection id. It is
                        // also refused when the platform reports order placement as not allowed,
                        // and when these checks throw.
                        if (_instrument != null && _account != null && _instrument.ConnectionId != _account.ConnectionId
                              && _instrument.ConnectionId != Symbol.DEFAULT_CONNECTION_ID)
                            allowTrading = false;
                        else if (TradingOperations.IsAllowed(TradingOperation.PlaceOrder, new TradingOperationParameters { Symbol = _instrument, Account = _account }).Status == TradingOperationStatus.NotAllowed)
                            allowTrading = false;
                    }
                    catch
                    {
                        allowTrading = false;
                    }
                }

                var allowedOrderTypes = Instrument?.GetAlowedOrderTypes(OrderTypeUsage.ORDER_DIALOG);

                // Rebuilt from scratch as up to one market, one limit and one stop type, in that
                // order. Each prefers the standard id and falls back to the first type with
                // matching behavior, and each must support order-dialog usage.
                _availableOrderTypes = new List<OrderType>();

                var mtypegot1 = allowedOrderTypes?.FirstOrDefault(x => (x.Id == OrderTypeId.MARKET) && ((x.Usage & OrderTypeUsage.ORDER_DIALOG) == OrderTypeUsage.ORDER_DIALOG));
                if (mtypegot1 == null)
                {
                    mtypegot1 = allowedOrderTypes?.FirstOrDefault(x => x.Behavior == OrderTypeBehavior.Market && ((x.Usage & OrderTypeUsage.ORDER_DIALOG) == OrderTypeUsage.ORDER_DIALOG));
                }
                if (mtypegot1 != null)
                    _availableOrderTypes.Add(mtypegot1);


                var mtypegot2 = allowedOrderTypes?.FirstOrDefault(x => (x.Id == OrderTypeId.LIMIT) && ((x.Usage & OrderTypeUsage.ORDER_DIALOG) == OrderTypeUsage.ORDER_DIALOG));
                if (mtypegot2 == null)
                {
                    mtypegot2 = allowedOrderTypes?.FirstOrDefault(x => x.Behavior == OrderTypeBehavior.Limit && ((x.Usage & OrderTypeUsage.ORDER_DIALOG) == OrderTypeUsage.ORDER_DIALOG));
                }
                if (mtypegot2 != null)
                    _availableOrderTypes.Add(mtypegot2);

                var mtypegot3 = allowedOrderTypes?.FirstOrDefault(x => (x.Id == OrderTypeId.STOP) && ((x.Usage & OrderTypeUsage.ORDER_DIALOG) == OrderTypeUsage.ORDER_DIALOG));
                if (mtypegot3 == null)
                {
                    mtypegot3 = allowedOrderTypes?.FirstOrDefault(x => x.Behavior == OrderTypeBehavior.Stop && ((x.Usage & OrderTypeUsage.ORDER_DIALOG) == OrderTypeUsage.ORDER_DIALOG));
                }
                if (mtypegot3 != null)
                    _availableOrderTypes.Add(mtypegot3);

                // No usable type disables trading and clears the selection; otherwise a selection
                // not in the list falls back to the first entry, which is market when one exists.
                if (_availableOrderTypes.Count == 0)
                {
                    SelectedOrderType = null;
                    allowTrading = false;
                }
                else if (!_availableOrderTypes.Contains(SelectedOrderType))
                {
                    SelectedOrderType = _availableOrderTypes[0];
                }

                _allowTradingUI = allowTrading;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
                // On failure the panel shows trading as prohibited and offers no order types.
                _allowTradingUI = false;
                _availableOrderTypes = new List<OrderType>();
            }
        }

        private void QuantityClicked()
        {
            if (Minimized)
                return;

            // The editor opens at the side zone's corner, converted to screen coordinates and
            // raised one pixel.
            Point screenPoint = SideZone.Box.Location;

            if (_mainChart != null)
                screenPoint = _mainChart.PointToScreen(screenPoint.X, screenPoint.Y);

            screenPoint.Y += -1;

            var settingItem = new SettingItemDouble("Quantity", Quantity, 0)
            {
                UseTradingNumeric = true,
            };

            // Quantities are shown in lots or in units. Example: with lots off, LotSize 100,
            // MinLot 0.01 and MaxLot 50 give a range of 1 to 5000 stepping by the notional value
            // step, and a stored 2 lots shows as 200.
            var contractMultiplier = Chart.DisplayQuantityInLots ? 1m : (decimal)_instrument.LotSize;
            settingItem.Minimum = (double)((decimal)_instrument.MinLot * contractMultiplier);
            settingItem.Maximum = (double)((decimal)_instrument.MaxLot * contractMultiplier);
            settingItem.Increment = (double)(Chart.DisplayQuantityInLots ? (decimal)_instrument.LotStep : (decimal)_instrument.NotionalValueStep);
            // Decimal places follow the increment's precision so shown values match the step.
            settingItem.DecimalPlaces = TradingPlatform.BusinessLayer.Utils.CoreMath.GetValuePrecision((decimal)settingItem.Increment);
            settingItem.Value = (double)(decimal)(Quantity * (double)contractMultiplier);

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = "Text Box Handler",
                Parameters = new PluginParameters().Add("Size", new Size(105, 30))
                        .Add("Location", screenPoint)
                        .Add("Parameter", settingItem)
                        .Add("Handler", new Action<object>(QuantityOnNumericEditorApplyHandler))
            });
        }

        private void TypeClickedTime()
        {
            List<NativeMenuItem> list = new List<NativeMenuItem>();
            foreach (var item in _availableOrderTypes)
            {
                // Each menu item captures its own loop variable, so choosing it assigns that order
                // type.
                list.Add(new NativeMenuItem() { Text = item.Name, Action = x => SelectedOrderType = item });
            }

            var cm = new NativeContextMenu(Array.Empty<NativeMenuItem>())
            {
                MenuType = ContextMenuType.Text,
                Items = list
            };

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = "Context Menu",
                Parameters = new PluginParameters("Parameter", cm).Add("Location", cm.Position)
            });
        }

        private void PriceOffsetClicked()
        {
            if (Minimized)
                return;

            Point screenPoint = RangeStyleZone.Box.Location;

            if (_mainChart != null)
                screenPoint = _mainChart.PointToScreen(screenPoint.X, screenPoint.Y);

            screenPoint.Y += -1;

            var settingItem = new SettingItemInteger("Offset", PriceOffset, 0)
            {
                UseTradingNumeric = true,
            };
            // Integer offset range for the editor, stepping by one.
            settingItem.Minimum = -1000000;
            settingItem.Maximum = 1000000;
            settingItem.Increment = 1;

            settingItem.Value = PriceOffset;

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = "Text Box Handler",
                Parameters = new PluginParameters().Add("Size", new Size(105, 30))
                        .Add("Location", screenPoint)
                        .Add("Parameter", settingItem)
                        .Add("Handler", new Action<object>(PriceOffsetOnNumericEditorApplyHandler))
            });
        }

        public void UpdateTradingStatus()
        {
            // Copies the platform-wide status and recomputes permissions, which also disarms the
            // panel.
            _tradingStatus = Core.Instance.TradingStatus;
            UpdateAllowTrading();
        }

        private void SideClicked()
        {
            if (Minimized)
                return;

            List<Side> origins = new List<Side>();
            origins.Add(Side.Buy);
            origins.Add(Side.Sell);

            List<NativeMenuItem> list = new List<NativeMenuItem>();
            foreach (var item in origins)
            {
                // Choosing a side stores it and redraws so the panel shows the change.
                list.Add(new NativeMenuItem() { Text = item.ToString(), Action = x => { Side = item; if (_mainChart != null) _mainChart.RedrawBuffer(); } });
            }

            var cm = new NativeContextMenu(Array.Empty<NativeMenuItem>())
            {
                MenuType = ContextMenuType.Text,
                Items = list
            };

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = "Context Menu",
                Parameters = new PluginParameters("Parameter", cm).Add("Location", cm.Position)
            });
        }

        private void BarsClicked()
        {
            if (Minimized)
                return;

            List<BasePriceType> origins = new List<BasePriceType>();
            origins.Add(BasePriceType.Close);
            origins.Add(BasePriceType.Open);
            origins.Add(BasePriceType.High);
            origins.Add(BasePriceType.Low);
            // Time is offered as a base too; Buy_Sell prices it from the bar's open.
            origins.Add(BasePriceType.Time);

            List<NativeMenuItem> list = new List<NativeMenuItem>();
            foreach (var item in origins)
            {
                list.Add(new NativeMenuItem() { Text = item.GetDescription(), Action = x => { BasePriceType = item; if (_mainChart != null) _mainChart.RedrawBuffer(); } });
            }

            var cm = new NativeContextMenu(Array.Empty<NativeMenuItem>())
            {
                MenuType = ContextMenuType.Text,
                Items = list
            };

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = "Context Menu",
                Parameters = new PluginParameters("Parameter", cm).Add("Location", cm.Position)
            });
        }

        private void CashSeriesReplaced(ChartCashItemSeries arg)
        {
            // A new series disarms the panel and moves the history subscription, so an armed order
            // never fires on the replaced data.
            Activated = false;

            if (_HistoricalDataRange != null)
                _HistoricalDataRange.NewHistoryItem -= new HistoryEventHandler(_historicalData_NewHistoryItem);

            // One-tick series are not subscribed; the panel then has no history source and
            // Buy_Sell returns early.
            if (arg.CashItem != null
                && arg.CashItem.historicalData != null
                && arg.CashItem.historicalData.Period != Period.TICK1)
            {
                if (arg.CashItem.historicalData.Period != Period.TICK1)
                {
                    _HistoricalDataRange = arg.CashItem.historicalData;
                    _HistoricalDataRange.NewHistoryItem += new HistoryEventHandler(_historicalData_NewHistoryItem);
                }
                else
                {
                    _HistoricalDataRange = null;
                }
            }
            else
            {
                _HistoricalDataRange = null;
            }
        }

        private void _historicalData_NewHistoryItem(object sender, HistoryEventArgs e)
        {
            // Fires only when armed, the status is enabled and the UI permission holds; disarming
            // first keeps later items from placing more orders.
            if (_activated == true
                && _tradingStatus == TradingStatus.Enabled
                && _allowTradingUI)
            {
                _activated = false;
                // The base bar is the item one step back from the end of the series; the event's
                // item is passed as the current bar and is only null-checked there.
                Buy_Sell(_HistoricalDataRange[1, SeekOriginHistory.End] as HistoryItemBar, e.HistoryItem as HistoryItemBar);
            }
        }


        private BoundingZoneActiveZove GetZone(Point e)
        {
            // Minimize stays reachable when minimized; other zones only when expanded, and the
            // toggle only when trading is allowed and the risk guard is not active.
            if (minimizeZone.Box.Contains(e))
                return minimizeZone;
            else if (!Minimized && SideZone.Box.Contains(e))
                return SideZone;
            else if (!Minimized && QuantityZone.Box.Contains(e))
                return QuantityZone;
            else if (!Minimized && OrderTypeZone.Box.Contains(e))
                return OrderTypeZone;
            else if (!Minimized && RangeStyleZone.Box.Contains(e))
                return RangeStyleZone;
            else if (!Minimized && TiccZone.Box.Contains(e))
                return TiccZone;
            else if (!Minimized && _allowTradingUI && _tradingStatus != TradingStatus.RiskGuardActive && SignalZone.Box.Contains(e))
                return SignalZone;
            return null;
        }

        private Point GetFinalPoint(Size sizeKnow)
        {
            Rectangle bounds = _bounds;

            // First use places the panel at the bottom of the bounds, horizontally centered.
            // Example: bounds 800x400 at the origin and a 115x166 panel give Y 234 and X
            // (800-115)/2 = 342.
            if (_0movY == -1)
                _0movY = bounds.Bottom - sizeKnow.Height;

            int y = _0movY;
            // Clamping applies to the returned point only, so the stored position is kept if the
            // window grows back.
            if (_0movY > bounds.Bottom - sizeKnow.Height)
                y = bounds.Bottom - sizeKnow.Height;


            if (_0movX < 0)
                _0movX = (bounds.Width - sizeKnow.Width) / 2;

            int x = _0movX;
            if (_0movX > bounds.Right- sizeKnow.Width)
                x = bounds.Right - sizeKnow.Width;

            return new Point(x, y);
        }

        public void OnTickAsync()
        {
            // Implements the async tick callback by flipping the blink phase only; it requests no
            // redraw itself.
            _blinkStatus = !_blinkStatus;
        }

        #endregion

        #region Click
        private void MinimizeClicked()
        {
            // Draw switches between the 20-pixel title row and the full layout based on this flag.
            Minimized = !Minimized;
            _mainChart.RedrawBuffer();
        }

        private void SignalClicked()
        {
            // Arming needs an AutoTrade licence rule; without it the licence error is reported and
            // the panel stays disarmed. Disarming is always allowed.
            if (!Activated && Core.Instance.Licences.GetLicenceRuleItem("AutoTrade") == null)
            {
                Core.Instance.Licences.OnLicenceCheckError("Trading Execution", null);
                return;
            }

            Activated = !Activated;
            _mainChart.RedrawBuffer();
        }

        private void SideZoneClicked()
        {
            SideClicked();
        }

        private void TicksClickedTime()
        {
            BarsClicked();
        }

        private void StarteClicked()
        {
            QuantityClicked();
        }

        private void RangeStyleClickedTime()
        {
            PriceOffsetClicked();
        }

        private void OrderTypeClicked()
        {
            TypeClickedTime();
        }

        private void QuantityOnNumericEditorApplyHandler(object Parameter)
        {
            if (Parameter is double quantity)
            {
                // Converts the entered value back to lots when the chart shows units; for example,
                // 250 entered with LotSize 100 stores 2.5. Non-double results leave the quantity
                // unchanged.
                Quantity = Chart.DisplayQuantityInLots ? quantity : quantity / Instrument.LotSize;
            }

            _mainChart?.RedrawBuffer();
        }

        private void PriceOffsetOnNumericEditorApplyHandler(object Parameter)
        {
            // Only integer results are applied; others just trigger a redraw.
            if (Parameter is int priceOffset)
            {
                PriceOffset = priceOffset;
            }

            _mainChart?.RedrawBuffer();
        }

        #endregion
    }
}
