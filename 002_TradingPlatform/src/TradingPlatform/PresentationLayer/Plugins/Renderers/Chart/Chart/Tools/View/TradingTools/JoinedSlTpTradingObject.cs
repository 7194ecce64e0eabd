/*
 * Draws one stop-loss or take-profit plate on the chart and handles its mouse input. The plate has
 * a type button that toggles collapse, a trailing-stop toggle that a stop loss shows, cancel,
 * execution and quantity fields, a close button, and an optional price label and price line. Draw
 * lays the controls out left to right from Location, placing each at a running x after the
 * previous width, so Rectangle and every hit test use the positions from the last Draw.
 * CheckIsMouseIn first resets hover state, then marks the parts under the point. A change in
 * collapse state is also written into the renderer's tool state for the entry order or the
 * position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ChartMouseDragging;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools
{
    internal class JoinedSlTpTradingObject : CollapsibleTradingObject, IThemeChanged
    {
        private bool isSl;
        private bool isTrailingStop;
        private bool allowTrailingStop;
        private ButtonController typeController;
        /// <summary>
        /// Toggle whose click raises OnTrailingStopClick; it is laid out only for a stop loss.
        /// </summary>
        private ToggleButtonController close;
        private TextRectangleController cancelController, executionController, qtyController;
        private ButtonController slTypeController;
        /// <summary>
        /// These choose where the collapse state is stored: the entry order comes first, then the
        /// plate order's position.
        /// </summary>
        private IOrder entryOrder, plateOrder;
        private ChartTradingToolsRenderer chartTradingToolsRenderer;
        private readonly SlTpTradingToolStyle styles;
        private EventHandler<EventArgs> trailingStopClickAction;

        /// <summary>
        /// The setter does not refresh visibility, even though UpdateControlsVisibility reads IsSl;
        /// the constructor sets it before that first call.
        /// </summary>
        public bool IsSl { get => isSl; set => isSl = value; }
        public bool IsTrailingStop { get => isTrailingStop; set => isTrailingStop = value; }
        public bool AllowTrailingStop
        {
            get => allowTrailingStop;
            set
            {
                allowTrailingStop = value;
                UpdateControlsVisibility();
            }
        }

        /// <summary>
        /// The height is always 17. The width runs from the type button's left edge to the price
        /// label's right edge, or to slTypeController's right edge when no label is shown. For
        /// example, a type button at x 100 and a label ending at 300 give width 200.
        /// </summary>
        public override Rectangle Rectangle
        {
            get
            {
				if (styles.ShowPriceLabel)
					return new Rectangle(typeController.Location, new Size(priceController.Rectangle.Right - typeController.Rectangle.Left, 17));
				else
					return new Rectangle(typeController.Location, new Size(slTypeController.Rectangle.Right - typeController.Rectangle.Left, 17));
			}
            set => base.Rectangle = value;
        }

        public event EventHandler<EventArgs> OnTrailingStopClick
        {
            add => trailingStopClickAction = (EventHandler<EventArgs>)Delegate.Combine(trailingStopClickAction, value);
            remove => trailingStopClickAction = (EventHandler<EventArgs>)Delegate.Remove(trailingStopClickAction, value);
        }
        public override bool IsCollapsed
        {
            get => base.IsCollapsed;
            set
            {
                // Nothing happens when the value is unchanged, so the tool state is written only
                // on a real change.
                if (base.IsCollapsed != value)
                {
                    base.IsCollapsed = value;
                    UpdateControlsVisibility();

                    // The value fields and the close button hide while collapsed; only the type
                    // button and, depending on hover, the price label remain.
                    cancelController.IsVisible = !value;
                    executionController.IsVisible = !value;
                    qtyController.IsVisible = !value;
                    slTypeController.IsVisible = !value;

                    // The state is keyed by the entry order's Id with the order object type, or
                    // else by the plate order's PositionId with the position type. If neither is
                    // available, nothing is stored.
                    if (entryOrder != null) chartTradingToolsRenderer.GetToolState(entryOrder.Id, typeof(MainObject.OrderObject)).Collapsed = IsCollapsed;
                    else if (plateOrder != null && !string.IsNullOrEmpty(plateOrder.PositionId)) chartTradingToolsRenderer.GetToolState(plateOrder.PositionId, typeof(PositionObject)).Collapsed = IsCollapsed;
                }
            }
        }

        public JoinedSlTpTradingObject(bool isSl, ChartTradingToolsRenderer chartTradingToolsRenderer, IOrder entryOrder, IOrder plateOrder, SlTpTradingToolStyle styles)
        {
            IsSl = isSl;
            this.styles = styles;

            typeController = new ButtonController();
            close = new ToggleButtonController();
            // This call resolves to the private method below, which touches only the toggle. It
            // therefore works here, since the toggle exists and IsSl is set, even though the other
            // controls are not created yet.
            UpdateControlsVisibility();
            cancelController = new TextRectangleController();
            executionController = new TextRectangleController();
            qtyController = new TextRectangleController();
            slTypeController = new ButtonController();
            this.entryOrder = entryOrder;
            this.plateOrder = plateOrder;
            this.chartTradingToolsRenderer = chartTradingToolsRenderer;

            Initialize();
            OnThemeChanged();
            // The base setter recomputes the price label's visibility; because the plate starts
            // expanded, the label is visible.
            IsHovered = false;
        }

        /// <summary>
        /// When collapsed, the type button stands alone and takes every edge. When expanded, it
        /// takes only the left ones, and slTypeController holds the right ones at the far end of
        /// the row.
        /// </summary>
        protected override void UpdateGleyphButtonEdges()
        {
            if (IsCollapsed)
                typeController.EdgeFilter = RectangleEdgeFilter.All;
            else
                typeController.EdgeFilter = RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.BottomLeft;
        }

        public override void Initialize()
        {
            base.Initialize();

            typeController.Font = Resources.Fonts.UbuntuMedium10;
            typeController.Text = isSl ? LocalizedStrings.StopLossCaption() : LocalizedStrings.TakeProfitCaption();
            // A click on the type button toggles collapse through the base handler.
            typeController.OnMouseDown += GlyphButton_OnClick;
            typeController.TextYCorrection = -2;

            slTypeController.Font = Resources.Fonts.IconsFont10;
            slTypeController.Text = LocalizedStrings.CloseGlyph();
            slTypeController.EdgeFilter = RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomRight;
            slTypeController.TextXCorrection = 1;
            slTypeController.TextYCorrection = 1;
            slTypeController.DrawTextOnHover = true;
            // A click on this rightmost button raises OnClose.
            slTypeController.OnMouseDown += CloseGlyphButton_OnClick;

            cancelController.Font = Resources.Fonts.UbuntuBold10;
            cancelController.stringFormat.Alignment = System.Drawing.StringAlignment.Far;
            cancelController.TextYCorrection = -2;
            executionController.Font = Resources.Fonts.UbuntuBold10;
            executionController.stringFormat.Alignment = System.Drawing.StringAlignment.Far;
            executionController.TextYCorrection = -2;
            qtyController.Font = Resources.Fonts.UbuntuRegular10;
            qtyController.stringFormat.Alignment = System.Drawing.StringAlignment.Near;
            qtyController.TextYCorrection = -2;

            // A toggle click is reported as OnTrailingStopClick with this plate as the sender.
            close.OnMouseDown += InvokeOnTrailingStopClick;

            priceController.EdgeFilter = RectangleEdgeFilter.All;
        }
        public override bool CheckMouseDown(Point point)
        {
            // The value fields capture the mouse on hover position alone. The value fields and the
            // buttons take it only while visible, as a hidden one keeps its last rectangle; the
            // label checks its own visibility. Evaluation stops at the first hit.
            IsMouseCaptured = (slTypeController.IsVisible && slTypeController.CheckMouseDown(point)) || typeController.CheckMouseDown(point) || (cancelController.IsVisible && cancelController.CheckIsMouseIn(point)) || (qtyController.IsVisible && qtyController.CheckIsMouseIn(point)) || (executionController.IsVisible && executionController.CheckIsMouseIn(point)) || (close.IsVisible && close.CheckMouseDown(point)) || priceController.CheckMouseDown(point);
            return IsMouseCaptured;
        }
        public override void ProcessMouseUp()
        {
            base.ProcessMouseUp();

            // The capture set in CheckMouseDown ends with any mouse up.
            IsMouseCaptured = false;
        }
        public override bool CheckIsMouseIn(Point point)
        {
            // The reset runs first, so hover flags and the type button's swapped caption last only
            // while the point stays over the control.
            UpdateControls();
            var mainIn = Rectangle.Contains(point);
            var typeIn = typeController.CheckIsMouseIn(point);
            var cancelIn = cancelController.CheckIsMouseIn(point);
            var executionIn = executionController.CheckIsMouseIn(point);
            var qtyIn = qtyController.CheckIsMouseIn(point);
            var sltypeIn = slTypeController.CheckIsMouseIn(point);
            var closeIn = close.CheckIsMouseIn(point);
            var priceIn = priceController.CheckIsMouseIn(point);
            
            // A point over any value field or the price label hovers the whole row of buttons and
            // fields, but not the price label's own hover flag.
            if (cancelIn || executionIn || qtyIn || priceIn)
            {
                IsBodyHovered = true;
                typeController.IsHovered = close.IsHovered = cancelController.IsHovered = qtyController.IsHovered = executionController.IsHovered = slTypeController.IsHovered = true;
            }
            if (closeIn)
            {
                close.IsHovered = true;
            }
            // On hover, the type button's caption changes from the SL/TP text to a collapse or
            // uncollapse glyph in the icon font. UpdateControls restores the caption on the next
            // check.
            if (typeIn)
            {
                typeController.TextYCorrection = 1;
                typeController.Font = Resources.Fonts.IconsFont10;
                typeController.Text = IsCollapsed ? LocalizedStrings.UncollapseGlyph() : LocalizedStrings.CollapseGlyph();
                typeController.IsHovered = true;
            }
            
            if (sltypeIn)
            {
                slTypeController.IsHovered = true;
            }

            // The price label counts separately, because Rectangle ends at slTypeController when
            // no label is shown.
            return mainIn || priceIn;
        }

        public void Draw(Graphics gr, ChartWindow window)
        {
            // The line runs from 5 px left of the price label to the window's right edge, one
            // pixel below the label's middle. For example, a top of 200 and a height of 17 give y
            // 209.
            if (styles.ShowPriceLine && !IsCollapsed)
                gr.DrawLine(styles.PriceLinePen, new Point(priceController.Rectangle.Left - 5, priceController.Rectangle.Top + priceController.Rectangle.Height / 2 + 1), new Point(window.ClientRectangle.Right, priceController.Rectangle.Top + priceController.Rectangle.Height / 2 + 1));
            // Because && binds tighter than ||, the shadow is drawn when expanded, or when
            // collapsed but hovered with the price label shown.
            if (IsHovered && styles.ShowPriceLabel || !IsCollapsed)
                shadowController.Draw(gr, styles.PlateBackgroundStyle.Brush, Rectangle);

            int x = Location.X;

            typeController.Location = Location;
            typeController.Draw(gr, styles.PlateStyle.Brush, styles.PlateHoverStyle.Brush, styles.PlateStyle.Pen, styles.PlateHoverStyle.Pen, styles.PlateTextStyle.Brush, styles.PlateTextHoverStyle.Brush);
            // Each control moves x right by its width, so the next control starts where the
            // previous one ends.
            x += typeController.Rectangle.Width;

            if (IsSl)
            {
                // The toggle takes space only for a stop loss that is trailing or may trail. Its
                // pressed state follows IsTrailingStop and its enabled state follows
                // AllowTrailingStop.
                if (IsTrailingStop || AllowTrailingStop)
                {
                    close.Location = new Point(x, Location.Y);
                    close.IsToggle = IsTrailingStop;
                    close.Enabled = AllowTrailingStop;
                    close.Draw(gr, styles.PlateStyle.Brush, styles.PlateHoverStyle.Brush, styles.PlateStyle.Pen, styles.PlateHoverStyle.Pen, styles.PlateTextStyle.Brush, styles.PlateTextHoverStyle.Brush);
                    x += close.Rectangle.Width;
                }
            }

            cancelController.Location = new Point(x, Location.Y);
            cancelController.Draw(gr, styles.PlateStyle.Brush, styles.PlateHoverStyle.Brush, styles.PlateStyle.Pen, styles.PlateHoverStyle.Pen, styles.PlateTextStyle.Brush, styles.PlateTextHoverStyle.Brush);

            x += cancelController.Rectangle.Width;

            executionController.Location = new Point(x, Location.Y);
            executionController.Draw(gr, styles.PlateStyle.Brush, styles.PlateHoverStyle.Brush, styles.PlateStyle.Pen, styles.PlateHoverStyle.Pen, styles.PlateTextStyle.Brush, styles.PlateTextHoverStyle.Brush);

            x += executionController.Rectangle.Width;

            qtyController.Location = new Point(x, Location.Y);
            qtyController.Draw(gr, styles.PlateStyle.Brush, styles.PlateHoverStyle.Brush, styles.PlateStyle.Pen, styles.PlateHoverStyle.Pen, styles.PlateTextStyle.Brush, styles.PlateTextHoverStyle.Brush);

            x += qtyController.Rectangle.Width;
            
            slTypeController.Location = new Point(x, Location.Y);
            slTypeController.Draw(gr, styles.PlateStyle.Brush, styles.PlateHoverStyle.Brush, styles.PlateStyle.Pen, styles.PlateHoverStyle.Pen, styles.PlateTextStyle.Brush, styles.PlateTextHoverStyle.Brush);

            x += slTypeController.Rectangle.Width;

            // While collapsed, the label is placed 5 px after the type button, skipping the hidden
            // fields. For example, a type button ending at 150 puts the label at 155.
            if (IsCollapsed) priceController.Location = new Point(typeController.Rectangle.Right + 5, Location.Y);
            else priceController.Location = new Point(slTypeController.Rectangle.Right + 5, Location.Y);

            if (styles.ShowPriceLabel)
                priceController.Draw(gr, styles.PriceLabelBackgroundStyle.Brush, styles.PriceLabelBackgroundStyle.Pen, styles.PriceLabelTextStyle.Brush);
        }

        public void OnThemeChanged()
        {

        }

        public void SetTexts(List<string> texts)
        {
            // The list's count chooses what is set. Zero texts change nothing, one text sets only
            // the price, and two texts change nothing. Three texts fill execution, quantity and
            // cancel in that order, and four or more also set the price from index 3. Any texts
            // after that are ignored.
            if (texts.Count == 0)
                return;

            if (texts.Count == 1)
            {
                priceController.Text = texts[0];
                return;
            }

            if (texts.Count >= 3)
            {
                executionController.Text = texts[0];
                qtyController.Text = texts[1];
                cancelController.Text = texts[2];
            }

            if (texts.Count > 3)
                priceController.Text = texts[3];
        }

        new private void UpdateControls()
        {
            // This undoes what CheckIsMouseIn changed: it restores the type button's caption, font
            // and offset, and it clears every hover flag except the price label's.
            typeController.TextYCorrection = -2;
            IsBodyHovered = false;
            typeController.Font = Resources.Fonts.UbuntuMedium10;
            typeController.Text = IsSl ? LocalizedStrings.StopLossCaption() : LocalizedStrings.TakeProfitCaption();
            typeController.IsHovered = cancelController.IsHovered = executionController.IsHovered = qtyController.IsHovered = close.IsHovered = slTypeController.IsHovered = false;
        }
        private void InvokeOnTrailingStopClick(object sender, EventArgs e)
        {
            // The sender is this plate, not the toggle.
            trailingStopClickAction?.Invoke(this, new EventArgs());
        }
        new private void UpdateControlsVisibility()
        {
            // Calls made inside this class reach this method, while the base property setters
            // reach the base method, which sets the price label. The toggle shows only for an
            // expanded stop loss.
            close.IsVisible = IsSl && !IsCollapsed;
        }
    }
}
