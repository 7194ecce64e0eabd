/*
 * Draws a mouse crosshair over a chart: a horizontal price line, a vertical time line through
 * every chart window, a price plate on the price scale and a time plate on the time scale. Draw
 * takes the cursor position and hovered data values from the advanced drawing params, but falls
 * back to the time-scale strip or to the shared ChartCrossHairSynchronizer when no window is
 * hovered. The appearance properties rebuild the cached pens through FillTnTrackPricePen and
 * FillTnTTrackTimePen on every set, so the pens must exist before any property is assigned. The
 * Settings getter and setter round-trip these properties, the plate text color and the
 * synchronizer switch through one setting group.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartCrossHairRenderer : ChartBaseRenderer
    {
        readonly System.Drawing.Pen _priceLine;
        readonly System.Drawing.Pen _timeLine;
        readonly System.Drawing.Pen _penActualPrice;
        readonly System.Drawing.Pen _penActualLastPrice;
        private int _trackPriceWidth;
        private int _trackTimeWidth;
        private TradingPlatform.BusinessLayer.LineStyle _lineTrackPrice;
        private TradingPlatform.BusinessLayer.LineStyle _lineTrackTime;
        /// <summary>
        /// Alpha 50 is only the starting tint; ThemeChanged replaces it with alpha 100 when layouts
        /// are being reset.
        /// </summary>
        private Color _trackPriceColor = Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.WarningColor);
        private Color _trackTimeColor = Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.WarningColor);
        private System.Drawing.SolidBrush _actualPriceBrush;
        private System.Drawing.SolidBrush _actualLastPriceBrush;
        /// <summary>
        /// Each appearance setter stores the value and then restyles the matching pen, so the pens
        /// always reflect the latest color, width and style.
        /// </summary>
        public TradingPlatform.BusinessLayer.LineStyle TrackPriceStyle
        {
            get => _lineTrackPrice;
            set
            {
                _lineTrackPrice = value;
                FillTnTrackPricePen();
            }
        }
        public TradingPlatform.BusinessLayer.LineStyle TrackTimeStyle
        {
            get => _lineTrackTime;
            set
            {
                _lineTrackTime = value;
                FillTnTTrackTimePen();
            }
        }

        public Color TrackPriceColor
        {
            get => _trackPriceColor;
            set
            {
                _trackPriceColor = value;
                FillTnTrackPricePen();
            }
        }

        public int TrackPriceWidth
        {
            get => _trackPriceWidth;
            set
            {
                _trackPriceWidth = value;
                FillTnTrackPricePen();
            }
        }

        public int TrackTimeWidth
        {
            get => _trackTimeWidth;
            set
            {
                _trackTimeWidth = value;
                FillTnTTrackTimePen();
            }
        }

        public Color TrackTimeColor
        {
            get => _trackTimeColor;
            set
            {
                _trackTimeColor = value;
                FillTnTTrackTimePen();
            }
        }

        /// <summary>
        /// The pens and brushes are created before ThemeChanged and before the style and width
        /// setters run, because those calls reach the Fill methods, which write to the pens. The
        /// final setter called is TrackTimeWidth, so _penActualLastPrice ends up with the time-line
        /// color.
        /// </summary>
        public ChartCrossHairRenderer(ICrosshairable chart)
        {
            this.chart = chart;
            this.ShowTrackPriceLine = true;
            this.ShowTrackTimeLine = true;

                _priceLine = new System.Drawing.Pen(Color.Empty);
                _timeLine = new System.Drawing.Pen(Color.Empty);
                _penActualPrice = new System.Drawing.Pen(Color.Empty);
                _penActualLastPrice = new System.Drawing.Pen(Color.Empty);

                _actualPriceBrush = new System.Drawing.SolidBrush(Color.White);
                _actualLastPriceBrush = new System.Drawing.SolidBrush(Color.White);
                this._lineTrackPrice = TradingPlatform.BusinessLayer.LineStyle.Solid;
                this._lineTrackTime = TradingPlatform.BusinessLayer.LineStyle.Solid;
                ThemeChanged(true);
                Utils.ProcessPen(_penActualPrice, TradingPlatform.BusinessLayer.LineStyle.Solid);
                Utils.ProcessPen(_penActualLastPrice, TradingPlatform.BusinessLayer.LineStyle.Solid);
                TrackPriceStyle = TradingPlatform.BusinessLayer.LineStyle.Dash;
                TrackTimeStyle = TradingPlatform.BusinessLayer.LineStyle.Dash;
                TrackPriceWidth = 1;
                TrackTimeWidth = 1;
            
        }

        /// <summary>
        /// Only when Utils.ResetLayouts is set are the line colors reset to the theme warning color
        /// at alpha 100 and both text brushes rebuilt with the primary text color. Otherwise the
        /// current user colors are kept.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            if (Utils.ResetLayouts)
            {
                TrackPriceColor = Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.WarningColor);
                TrackTimeColor = Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.WarningColor);
                _actualPriceBrush = new System.Drawing.SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
                _actualLastPriceBrush = new System.Drawing.SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            }
        }

        /// <summary>
        /// The chart reference is cleared before base disposal, so any later ProcessMouseDown or
        /// Draw call on this instance would have no chart to read fonts or the time scale from.
        /// </summary>
        public override void Dispose()
        {
            chart = null;
            base.Dispose();
        }


        /// <summary>
        /// Draws nothing unless the params are ChartRendererDrawingAdvancedParams. The order is
        /// horizontal line, right price plate, optional overlay price plate on the left, vertical
        /// line, then the time plate.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            ChartRendererDrawingAdvancedParams param = advParams as ChartRendererDrawingAdvancedParams;
            if (param == null)
                return;

            double hoverWindowXValue = param.HoverWindowXValue;
            double hoverWindowYValue = param.HoverWindowYValue;
            Point cursorPosition = param.CursorPosition;
            Symbol symbol = param.Symbol;
            // With no hovered window but the cursor over the time scale, the last window in the
            // container is used and the X value is recomputed from the cursor. Y keeps whatever
            // value the params carried.
            if (window == null && param.EvnorixChart.windowsContainer.timeScaleRenderer.Rectangle.Contains(cursorPosition))
            {
                window = param.EvnorixChart.windowsContainer.Windows[param.EvnorixChart.windowsContainer.Windows.Count - 1];
                hoverWindowXValue = window.PointsConverter.GetDataX(cursorPosition.X);
            }
            // When the mouse is outside this chart but the synchronizer applies to it, the
            // crosshair is driven by the shared time and price, converted to screen coordinates in
            // the main window. In every other case with the mouse outside, drawing stops here,
            // even if the time-scale branch above found a window.
            if (window == null && !param.EvnorixChart.MouseIn && ChartCrossHairSynchronizer.Instance.IsAppliedToChart(param.EvnorixChart))
            {
                window = param.EvnorixChart.MainWindow;
                hoverWindowXValue = ChartCrossHairSynchronizer.Instance.Time;
                hoverWindowYValue = ChartCrossHairSynchronizer.Instance.Price;
                cursorPosition.Y = (int)window.PointsConverter.GetScreenY(ChartCrossHairSynchronizer.Instance.Price);
                cursorPosition.X = (int)window.PointsConverter.GetScreenX(ChartCrossHairSynchronizer.Instance.Time);
            }
            else if (!param.EvnorixChart.MouseIn)
            {
                return;
            }

            if (window == null || Visible == false)
                return;
            Rectangle clientRectangleOfCurrentWindow = window.ClientRectangle;
            // Draws nothing without correct data or a symbol, when the X value is not a valid tick
            // count strictly between 0 and DateTime.MaxValue.Ticks, or while a selection drag is
            // pressed. It also stops if the toolbar hides the crosshair at this point, if any
            // present tool renderer disallows cursor tracking, if the cursor is Point.Empty, or if
            // the window has no price scale.
            if (!param.EvnorixChart.HasCorrectData || symbol == null || hoverWindowXValue <= 0.0 || hoverWindowXValue >= DateTime.MaxValue.Ticks || param.EvnorixChart.SelectionRenderer.Active && param.EvnorixChart.SelectionRenderer.pressed || param.EvnorixChart.MainToolbarRenderer != null && param.EvnorixChart.MainToolbarRenderer.ShouldHideCrosshair(cursorPosition) || param.EvnorixChart.EvnorixChartTradingToolsRenderer != null && !param.EvnorixChart.EvnorixChartTradingToolsRenderer.AllowTrackCursor || param.EvnorixChart.ToolsRenderer != null && !param.EvnorixChart.ToolsRenderer.AllowTrackCursor || param.EvnorixChart.QuickOERenderer != null && !param.EvnorixChart.QuickOERenderer.AllowTrackCursor || param.EvnorixChart.EndofBarRenderer != null && !param.EvnorixChart.EndofBarRenderer.AllowTrackCursor || param.EvnorixChart.EventTradingRenderer != null && !param.EvnorixChart.EventTradingRenderer.AllowTrackCursor || !(cursorPosition != Point.Empty) || window.PriceScaleRenderer == null)
                return;

            DrawHLine(gr, clientRectangleOfCurrentWindow, cursorPosition.Y);
            // The auto-scale rectangle height is passed as topDelta, so the plate can avoid that
            // area when the cursor is over the price scale.
            int autoScaleRectHeight = window.PriceScaleRenderer.AutoScaleRect.Height;
            string formattedValue = GetFormattedPriceValue(window, param, symbol, hoverWindowYValue, (ChartCashItemSeries)param.MainPriceRenderer.Series);
            // The plate sits just right of the client area, centered on the cursor. For example,
            // cursor Y 200 and a ScaleFont height of 12 give top 200 - 6 - 2 = 192, with height
            // PriceScaleFont.Height + 3.
            Rectangle lastPriceRect = new Rectangle(clientRectangleOfCurrentWindow.Right, cursorPosition.Y - chart.priceScaleRendererSettings.ScaleFont.Height / 2 - 2, window.PaddingRight - 2, chart.priceScaleRendererSettings.PriceScaleFont.Height + 3);
            DrawPricePlate(gr, clientRectangleOfCurrentWindow, lastPriceRect, autoScaleRectHeight, formattedValue, cursorPosition.X);
            // An active, valid and allowed overlay gets a second plate at X 0. Its value is read
            // from the overlay window at the same screen Y and formatted with the overlay's own
            // symbol and series.
            if (param.EvnorixChart.ActiveOverlay != null && param.EvnorixChart.ActiveOverlay.IsValid && param.EvnorixChart.ActiveOverlay.Allowed)
            {
                string formattedPriceValue = GetFormattedPriceValue(param.EvnorixChart.ActiveOverlay.Window, param, param.EvnorixChart.ActiveOverlay.Symbol, param.EvnorixChart.ActiveOverlay.Window.PointsConverter.GetDataY(cursorPosition.Y), (ChartCashItemSeries)param.EvnorixChart.ActiveOverlay.MainPriceRenderer.Series);
                Rectangle lastPriceRect1 = new Rectangle(0, cursorPosition.Y - chart.priceScaleRendererSettings.ScaleFont.Height / 2 - 1, window.PaddingRight - 2, chart.priceScaleRendererSettings.PriceScaleFont.Height + 2);
                this.DrawPricePlate(gr, clientRectangleOfCurrentWindow, lastPriceRect1, autoScaleRectHeight, formattedPriceValue, cursorPosition.X);
            }
            this.DrawVLine(gr, windowsContainer, clientRectangleOfCurrentWindow, cursorPosition.X);
            if (window != null)
            {
                // The fractional bar index is truncated to an int before the main series fills in
                // the bar's start and end ticks.
                double barIndex = window.PointsConverter.GetBarIndexByScreenX(cursorPosition.X);
                long barTime = 0L;
                long barEndTime = 0L;
                param.EvnorixChart.MainCashItemSeries.GetTime((int)barIndex, ref barTime, ref barEndTime);
                // Bar start ticks are treated as UTC and shifted to the chart's time zone before
                // formatting.
                DateTime barDateTime = Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime(barTime, DateTimeKind.Utc), chart.CurrentTimeZone);
                // A year of 1 means the bar time stayed at or near zero ticks, so the fixed
                // placeholder text is shown instead of a formatted time.
                string timeFormated = barDateTime.Year > 1 ? param.EvnorixChart.Model.Aggregation.FormatTime(barDateTime) : "UNREADABLE_NO_TIME_TEXT";
                DrawTimePlate(gr, clientRectangleOfCurrentWindow, cursorPosition.X, timeFormated);
            }
        }

        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            // Only a button value equal to this constant toggles cursor tracking on the chart.
            // Every click is still passed to the base handler.
            if ((int)e.Button == 4194304)
                chart.TrackCursorInvert();
            return base.ProcessMouseDown(e);
        }

        /// <summary>
        /// The getter appends one line-options item, one color item and one sync boolean to the
        /// base settings, all under a shared separator group, and wraps everything in a single
        /// group. Only the price-line values are exposed, because the setter applies them to both
        /// lines.
        /// </summary>
        public override System.Collections.Generic.IList<TradingPlatform.BusinessLayer.SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settingItemGroupItems = base.Settings;
                var settingItemSeparatorGroup = new TradingPlatform.BusinessLayer.SettingItemSeparatorGroup(TradingPlatform.BusinessLayer.loc._("UNREADABLE_SEPARATOR_TEXT", null, "UNREADABLE_LOC_CONTEXT"), 10);
            SettingItemLineOptions priceLineOptions = new SettingItemLineOptions("UNREADABLE_LINE_KEY", new LineOptions()
            {
                Color = this.TrackPriceColor,
                LineStyle = this.TrackPriceStyle,
                Width = this.TrackPriceWidth,
                Enabled = this.ShowTrackPriceLine
            }, 10)
            {
                SeparatorGroup = settingItemSeparatorGroup,
                Text = loc._("UNREADABLE_LINE_TEXT", null, "UNREADABLE_LOC_CONTEXT")
            };
            settingItemGroupItems.Add(priceLineOptions);
            // The exposed color is the time-plate text brush. On load, the same color is applied
            // to both plate brushes.
            settingItemGroupItems.Add(new SettingItemColor("UNREADABLE_COLOR_KEY", this._actualLastPriceBrush.Color, 20)
            {
                SortIndex = 20,
                Text = loc._("UNREADABLE_COLOR_TEXT", null, "UNREADABLE_LOC_CONTEXT"),
                SeparatorGroup = settingItemSeparatorGroup
            });
                settingItemGroupItems.Add(new SettingItemBoolean("UNREADABLE_SYNC_KEY", ChartCrossHairSynchronizer.Instance.Enabled, 0)
                {
                    SortIndex = 20,
                    Text = loc._("UNREADABLE_SYNC_TEXT", null, "UNREADABLE_LOC_CONTEXT"),
                    SeparatorGroup = settingItemSeparatorGroup
                });
                return new List<SettingItem>()
                {
                    new SettingItemGroup("UNREADABLE_GROUP_KEY", settingItemGroupItems, 0)
                };
            }
            set
            {
                // Nothing is applied unless the outer group key is present. Each inner item is
                // optional and is applied only if found.
                SettingsHolder settingsHolder = new SettingsHolder(value);
                SettingItem settingItem;
                if (!settingsHolder.TryGetValue("UNREADABLE_GROUP_KEY", out settingItem))
                    return;
                Dictionary<string, SettingItem> dictionary = new SettingsHolder((IList<SettingItem>)settingItem.Value);
                if (dictionary.TryGetValue("UNREADABLE_LINE_KEY", out settingItem))
                {
                    LineOptions lineOptions = (LineOptions)settingItem.Value;
                    // One LineOptions value drives both lines. Each chained assignment runs both
                    // setters, so both pens are rebuilt.
                    this.TrackPriceColor = this.TrackTimeColor = lineOptions.Color;
                    this.TrackPriceStyle = this.TrackTimeStyle = lineOptions.LineStyle;
                    this.TrackPriceWidth = this.TrackTimeWidth = lineOptions.Width;
                    this.ShowTrackPriceLine = this.ShowTrackTimeLine = lineOptions.Enabled;
                }
                if (dictionary.TryGetValue("UNREADABLE_COLOR_KEY", out settingItem))
                {
                    this._actualLastPriceBrush = new System.Drawing.SolidBrush((System.Drawing.Color)settingItem.Value);
                    this._actualPriceBrush = new System.Drawing.SolidBrush((System.Drawing.Color)settingItem.Value);
                }
                if (dictionary.TryGetValue("UNREADABLE_SYNC_KEY", out settingItem))
                    ChartCrossHairSynchronizer.Instance.Enabled = (bool)settingItem.Value;
            }
        }

        /// <summary>
        /// Places the price plate, clamped vertically to the client rectangle. If the clamped plate
        /// still does not fit, it is skipped rather than drawn partly outside.
        /// </summary>
        protected void DrawPricePlate(
          Graphics gr,
          Rectangle clientRect,
          Rectangle lastPriceRect,
          int topDelta,
          string formattedValue,
          int cursorPositionX)
        {
            // topDelta only applies when the cursor is right of the client area. Inside the client
            // area the plate may reach the top edge.
            if (cursorPositionX <= clientRect.Right)
                topDelta = 0;
            if (lastPriceRect.Y < clientRect.Y)
                lastPriceRect.Y = clientRect.Y;
            // Snapping up only happens when the plate starts at least 10 px above the bottom. With
            // a client area of Y 0–300 and a height of 15, Y 288 snaps to 285, but Y 295 is not
            // snapped and is then skipped by the next check.
            if (lastPriceRect.Bottom > clientRect.Bottom && lastPriceRect.Y < clientRect.Bottom - 10)
                lastPriceRect.Y = clientRect.Bottom - lastPriceRect.Height;
            if (lastPriceRect.Y < clientRect.Y + topDelta || lastPriceRect.Bottom > clientRect.Bottom)
                return;
            // An opaque secondary-background plate is drawn first, then the translucent track
            // color is drawn over it, so the tint does not let the chart show through.
            gr.Draw3DBorder(lastPriceRect, 4, 0, ThemeManager.Instance.CurrentTheme.SecondaryBackColor, ThemeManager.Instance.CurrentTheme.SecondaryBackColor, ThemeManager.Instance.CurrentTheme.PrimaryBackColor, this._penActualPrice, false, null, null, false, false);
            gr.Draw3DBorder(lastPriceRect, 4, 0, this.TrackPriceColor, this.TrackPriceColor, ThemeManager.Instance.CurrentTheme.PrimaryBackColor, this._penActualPrice, false, null, null, false, false);
            // The text rectangle is moved down one pixel before center-aligned drawing.
            ++lastPriceRect.Y;
            gr.DrawString(formattedValue, this.chart.priceScaleRendererSettings.PlateFont, this._actualPriceBrush, (RectangleF)lastPriceRect, Utils.StringFormatCenterCenter);
        }

        /// <summary>
        /// Sizes the time plate to the measured text plus 5 px, centers it on x within the time
        /// scale, and shrinks it by 1 px at the top and bottom.
        /// </summary>
        protected void DrawTimePlate(Graphics gr, Rectangle clientRect, int x, string timeFormated)
        {
            Rectangle timeScaleRect = this.chart.TimeScaleRect;
            SizeF sizeF = gr.MeasureString(timeFormated, this.chart.timeScaleRendererSettings.PlateFont);
            sizeF.Width += 5f;
            Rectangle rect = new Rectangle(x - (int)((double)sizeF.Width / 2.0), timeScaleRect.Top, (int)sizeF.Width, timeScaleRect.Height);
            rect.Inflate(0, -1);
            // The plate is pushed right if it starts before the client left edge. It is pulled
            // left only when x itself is inside the area, so with the cursor past the right edge
            // it is skipped instead. For example, x 10 and width 60 give left -20, which is
            // clamped to clientRect.Left.
            if (rect.Left < clientRect.Left)
                rect.X = clientRect.Left;
            if (rect.Right > clientRect.Right && x < clientRect.Right)
                rect.X = clientRect.Right - rect.Width;
            if (rect.Left < clientRect.Left || rect.Right > clientRect.Right)
                return;
            // As with the price plate, an opaque fill goes under the translucent track color. The
            // text uses _actualLastPriceBrush.
            gr.FillRectangle(new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor), rect);
            gr.FillRectangle(new SolidBrush(this.TrackTimeColor), rect);
            ++rect.Y;
            Rectangle layoutRectangle = rect;
            gr.DrawString(timeFormated, this.chart.timeScaleRendererSettings.PlateFont, this._actualLastPriceBrush, (RectangleF)layoutRectangle, Utils.StringFormatCenterCenter);
        }

        /// <summary>
        /// The line is skipped when x is on or outside either client edge. Otherwise it crosses
        /// every window with a positive height, not just the hovered one.
        /// </summary>
        protected void DrawVLine(Graphics gr, ChartWindowsContainerBase windowsContainer, Rectangle clientRect, int x)
        {
            if (!this.ShowTrackTimeLine || x <= clientRect.Left || x >= clientRect.Right)
                return;
            for (int index = 0; index < windowsContainer.Windows.Count; ++index)
            {
                Rectangle clientRectangle = windowsContainer.Windows[index].ClientRectangle;
                if (clientRectangle.Height > 0)
                    gr.DrawLine(this._timeLine, x, clientRectangle.Top, x, clientRectangle.Bottom);
            }
        }

        protected void DrawHLine(Graphics gr, Rectangle clientRect, int y)
        {
            // y must be strictly inside the client rectangle. The line runs from the left edge to
            // twice the right coordinate, which carries it past the client's right edge.
            if (!this.ShowTrackPriceLine || y <= clientRect.Y || y >= clientRect.Bottom)
                return;
            gr.DrawLine(this._priceLine, clientRect.Left, y, 2 * clientRect.Right, y);
        }

        /// <summary>
        /// Both Fill methods also set _penActualLastPrice's color, so that pen takes the color of
        /// whichever line was styled last. ProcessPen applies the dash style after the width is
        /// set.
        /// </summary>
        private void FillTnTTrackTimePen()
        {
            this._timeLine.Color = this.TrackTimeColor;
            this._penActualLastPrice.Color = this.TrackTimeColor;
            this._timeLine.Width = this.TrackTimeWidth;
            Utils.ProcessPen(this._timeLine, this.TrackTimeStyle);
        }

        private void FillTnTrackPricePen()
        {
            this._priceLine.Color = this.TrackPriceColor;
            this._penActualLastPrice.Color = this.TrackPriceColor;
            this._priceLine.Width = this.TrackPriceWidth;
            Utils.ProcessPen(this._priceLine, this.TrackPriceStyle);
        }

        /// <summary>
        /// Returns an empty string when there is no series, or when the data type matches none of
        /// the three cases.
        /// </summary>
        private static string GetFormattedPriceValue(
          ChartWindow window,
          ChartRendererDrawingAdvancedParams param,
          Symbol symbol,
          double hoverWindowYValue,
          ChartCashItemSeries mainPriceRenender)
        {
            string formattedValue = string.Empty;
            if (mainPriceRenender == null)
                return formattedValue;
            // Windows that are neither the main window nor an overlay always show absolute prices,
            // whatever data type the series is configured for.
            ChartCashItemSeriesDataType dataType = !window.IsMainWindow && !(window is ChartOverlayWindow) ? 
            ChartCashItemSeriesDataType.Absolute : mainPriceRenender.settings.DataType;
            double currentSymbolTickSizeProp = param.EvnorixChart.Model.CurrentSymbolTickSize;
            switch (dataType)
            {
                case ChartCashItemSeriesDataType.Absolute:
                    // Absolute values are rounded to the model's current symbol tick size and then
                    // formatted by the symbol.
                    formattedValue = SymbolExtensions.FormatPrice(symbol, (double)symbol.RoundPriceToTickSize(hoverWindowYValue, currentSymbolTickSizeProp), param.EvnorixChart.Model);
                    break;
                case ChartCashItemSeriesDataType.Relative:
                    formattedValue = hoverWindowYValue.ToString("UNREADABLE_FORMAT") + "UNREADABLE_SUFFIX";
                    break;
                case ChartCashItemSeriesDataType.Log:
                    // Log values are first converted back from log space by the series' converter,
                    // then rounded and formatted like absolute prices.
                    formattedValue = SymbolExtensions.FormatPrice(symbol, symbol.RoundPriceToTickSize(mainPriceRenender.settings.logDataConverter.Revert(hoverWindowYValue), currentSymbolTickSizeProp), param.EvnorixChart.Model);
                    break;
            }
            return formattedValue;
        }

        /// <summary>
        /// Public switches checked by DrawHLine and DrawVLine. Both are set to true in the
        /// constructor, and the Settings setter keeps them equal.
        /// </summary>
        public bool ShowTrackPriceLine;
        public bool ShowTrackTimeLine;
        protected ICrosshairable chart;
    }
}
