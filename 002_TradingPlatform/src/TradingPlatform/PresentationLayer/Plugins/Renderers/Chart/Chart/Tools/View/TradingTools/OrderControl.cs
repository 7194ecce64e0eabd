/*
 * Draws the chart plate for one order and routes mouse input to its parts. The glyph, type text,
 * quantity text, close glyph and optional price label are laid out left to right on one row,
 * followed by the SL and TP preview controls. Initialize must run after construction to set fonts
 * and quantity text and to subscribe to events. Each hover check resets hover state through Renew
 * and then sets it again from the parts that were hit. Mouse-down records which preview captured
 * the pointer, and Draw uses that to choose the painting order.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools;

class OrderControl : TradingObjectControl
{
    private readonly TradingTextRectangle typeTextController;

    private readonly TradingTextRectangle quantityTextController;

    private readonly IOrder order;

    private readonly ChartTradingToolsRenderer renderer;

    protected override string Glyph => j.ll.걪겦();

    /// <summary>
    /// An existing TP means the TP preview is neither drawn nor able to capture the mouse.
    /// </summary>
    public override bool AlreadyHasTp => order.TakeProfit != null;

    public override bool AlreadyHasSl => order.StopLoss != null;

    public override bool IsCollapsed
    {
        get => base.IsCollapsed;
        set
        {
            // Returning early on an unchanged value skips relabelling and looking up the SL/TP
            // views again.
            if (base.IsCollapsed == value)
                return;

            base.IsCollapsed = value;

            quantityTextController.IsVisible = !value;
            typeTextController.IsVisible = !value;


            // Existing SL and TP views are looked up by the order Id plus a suffix and take on the
            // plate's collapsed state; a null result is skipped.
            if (order?.StopLoss != null)
            {
                var targetSl = renderer.겅(order.Id + j.ll.걥겨(), typeof(걤.SlTpTradingToolView));
                if (targetSl != null)
                    targetSl.Collapsed = IsCollapsed;
            }

            if (order?.TakeProfit != null)
            {
                var targetTP = renderer.겅(order.Id + j.ll.걥겍(), typeof(걤.SlTpTradingToolView));
                if (targetTP != null)
                    targetTP.Collapsed = IsCollapsed;
            }
        }
    }

    private double OrderPrice
    {
        get
        {
            // Conditional-behavior orders are plotted at their trigger price and all others at
            // Price.
            if (order.OrderType.Behavior != OrderTypeBehavior.Conditional)
                return order.Price;

            return order.TriggerPrice;
        }
    }

    protected override bool AllowSL
    {
        get
        {
            // Hidden orders disable SL creation; otherwise trading operations must report Ok.
            if (!renderer.ShowOrders)
                return false;

            return TradingOperations.IsOrderSlAllowed(new TradingOperationParameters() { Order = order }).Status ==
                   TradingOperationStatus.Ok;
        }
    }

    protected override bool AllowTP
    {
        get
        {
            if (!renderer.ShowOrders)
                return false;

            return TradingOperations.IsOrderTpAllowed(new TradingOperationParameters() { Order = order }).Status ==
                   TradingOperationStatus.Ok;
        }
    }

    /// <summary>
    /// The side alone sets IsBuy and the text rectangles' colouring; fonts and text come later in
    /// Initialize.
    /// </summary>
    public OrderControl(IOrder order, ChartTradingToolsRenderer renderer, TradingToolBaseStyle baseStyle, SlTpTradingToolStyle slTPStyle) : base(baseStyle, slTPStyle)
    {
        var isBuy = order.Side == Side.Buy;

        typeTextController = new TradingTextRectangle(isBuy);
        quantityTextController = new TradingTextRectangle(isBuy);

        this.order = order;

        this.renderer = renderer;

        IsBuy = isBuy;
    }

    public override void Initialize()
    {
        base.Initialize();

        typeTextController.Font = Resources.Fonts.UbuntuRegular11;
        typeTextController.TextYCorrection = -2;

        quantityTextController.Font = Resources.Fonts.UbuntuBold10;
        // The quantity is formatted by the symbol and right-aligned, and both labels get a -2 text
        // Y offset.
        quantityTextController.Text = order.Symbol.FormatQuantity(order.TotalQuantity);
        quantityTextController.TextAlignment = StringAlignment.Far;
        quantityTextController.TextYCorrection = -2;

        SubscribeEvents();
    }

    public override void Draw(Graphics gr, ChartWindow window)
    {
        // Each part is placed at the right edge of the previous one on the same Y. For example, a
        // glyph at X=100 with width 20 puts the type text at 120, and a type width of 40 puts the
        // quantity at 160.
        base.Draw(gr, window);

        var color = IsBuy ? tradingToolStyle.BuyPlateStyle : tradingToolStyle.SellPlateStyle;

        var buyPlateHoverStyle = IsBuy ? tradingToolStyle.BuyPlateHoverStyle : tradingToolStyle.SellPlateHoverStyle;

        var textBrush = IsBuy ? tradingToolStyle.BuyPlateTextStyle.Brush : tradingToolStyle.SellPlateTextStyle.Brush;

        var textHoverBrush = IsBuy
            ? tradingToolStyle.BuyPlateTextHoverStyle.Brush
            : tradingToolStyle.SellPlateTextHoverStyle.Brush;

        // Because && binds tighter than ||, the shadow is drawn when the plate is expanded, or
        // when it is collapsed but hovered with the price label shown.
        if (IsHovered && tradingToolStyle.ShowPriceLabel || !IsCollapsed)
            shadowController.Draw(gr, tradingToolStyle.PlateBackgroundStyle.Brush, Rectangle);

        glyphController.Location = Location;
        glyphController.Draw(gr, color.Brush, buyPlateHoverStyle.Brush, color.Pen, buyPlateHoverStyle.Pen, textBrush, textHoverBrush, null);

        typeTextController.Location = new Point(glyphController.Rectangle.Right, Location.Y);
        typeTextController.Draw(gr, color.Brush, buyPlateHoverStyle.Brush, color.Pen, buyPlateHoverStyle.Pen, textBrush, textHoverBrush, null);

        quantityTextController.Location = new Point(typeTextController.Rectangle.Right, Location.Y);
        quantityTextController.Draw(gr, color.Brush, buyPlateHoverStyle.Brush, color.Pen, buyPlateHoverStyle.Pen, textBrush, textHoverBrush);

        closeGlyphController.Location = new Point(quantityTextController.Rectangle.Right, Location.Y);
        closeGlyphController.Draw(gr, color.Brush, buyPlateHoverStyle.Brush, color.Pen, buyPlateHoverStyle.Pen, textBrush, textHoverBrush);

        if (tradingToolStyle.ShowPriceLabel)
        {
            // When collapsed, the text labels are hidden, so the price label sits 5 px after the
            // glyph; when expanded, it sits 5 px after the close glyph.
            priceController.Location = IsCollapsed
                ? new Point(glyphController.Rectangle.Right + 5, Location.Y)
                : new Point(closeGlyphController.Rectangle.Right + 5, Location.Y);

            priceController.Draw(gr, tradingToolStyle.PriceLabelBackgroundStyle.Brush, tradingToolStyle.PriceLabelBackgroundStyle.Pen, tradingToolStyle.PriceLabelTextStyle.Brush);
        }

        // The preview painted second lands on top, so a hovered SL that has captured the mouse is
        // drawn last; otherwise TP is drawn last.
        if (IsSlHovered && IsSlCaptureMouse)
        {
            DrawTp(gr, window);
            DrawSl(gr, window);
        }
        else
        {
            DrawSl(gr, window);
            DrawTp(gr, window);
        }
    }
    private void DrawSl(Graphics gr, ChartWindow window)
    {
        if (!AllowSL)
            return;

        // When collapsed, the SL preview goes 5 px past the price label, or past the close glyph
        // if there is no price label.
        if (slPreviewController.IsCollapsed)
            slPreviewController.Location = new Point(
                (tradingToolStyle.ShowPriceLabel ? priceController.Rectangle.Right : closeGlyphController.Rectangle.Right) + 5,
                Location.Y);
        else
        {
            // The rounded value is written back, so later frames and the tick count use a
            // tick-aligned price.
            CurrentSLPrice = order.Symbol.RoundPriceToTickSize(CurrentSLPrice);

            var openPrice = order.Symbol.RoundPriceToTickSize(OrderPrice);

            // The tick count comes from the SL-to-open distance; the (int) cast below truncates
            // toward zero, so 3.7 displays as 3.
            var ticks = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(order.Symbol, openPrice, (decimal)(CurrentSLPrice - openPrice), false, double.NaN);

            var pnlRequestParameters = new PnLRequestParameters
            {
                Symbol = order.Symbol,
                Account = order.Account,
                OpenPrice = order.OrderType?.Behavior == OrderTypeBehavior.Conditional ? order.TriggerPrice : OrderPrice,
                Side = order.Side,
                Quantity = order.TotalQuantity,
                ClosePrice = CurrentSLPrice
            };

            var pnl = Core.Instance.CalculatePnL(pnlRequestParameters);

            string message = (int)ticks + j.ll.걩결();

            // In ErrorMode, a localized message replaces the tick text.
            slPreviewController.Description = ErrorMode ? loc._(j.ll.갾겥(), args: j.ll.걪걁()) : message;
            slPreviewController.Price = order.Symbol.FormatPrice(CurrentSLPrice);
            // Pnl becomes null when the calculation or its NetPnL is null.
            slPreviewController.Pnl = pnl?.NetPnL?.Format();

            // A 4x4 marker is placed at preview X + 5 and Location.Y + 6; with preview X=200 and
            // Y=50, it lands at (205,56).
            var rectangleO = new Rectangle(slPreviewController.Rectangle.X - 3 + 8,
                                           Location.Y - 2 + 8, 4, 4);

            gr.DrawRectangle(slTpTradingToolStyle.PriceLinePen, rectangleO);
            // The connector runs from the marker's bottom centre to the preview's top Y; the TP
            // version starts from the marker's top.
            gr.DrawLine(slTpTradingToolStyle.PriceLinePen, new Point(rectangleO.Left + 2, rectangleO.Bottom), new Point(rectangleO.Left + 2, slPreviewController.Rectangle.Location.Y));
        }

        // The preview is drawn only while the order has no SL, but the marker and connector above
        // are still drawn.
        if (!AlreadyHasSl)
            slPreviewController.Draw(gr, window);
    }
    private void DrawTp(Graphics gr, ChartWindow window)
    {
        if (!AllowTP)
            return;

        // Without an SL, the collapsed TP also skips the collapsed SL width plus 5. For example,
        // an anchor right edge of 300 and an SL width of 40 give 300+45+5=350; with an existing SL
        // it is 305.
        if (tpPreviewController.IsCollapsed)
            tpPreviewController.Location = new Point((tradingToolStyle.ShowPriceLabel ? priceController.Rectangle.Right : closeGlyphController.Rectangle.Right) +
                (!AlreadyHasSl ? slPreviewController.CollpasedWidth + 5 : 0) + 5, Location.Y);
        else
        {
            CurrentTPPrice = order.Symbol.RoundPriceToTickSize(CurrentTPPrice);

            var openPrice = order.Symbol.RoundPriceToTickSize(OrderPrice);

            var ticks = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(order.Symbol, openPrice, (decimal)(CurrentTPPrice - openPrice), false, double.NaN);

            var pnlRequestParameters = new PnLRequestParameters
            {
                Symbol = order.Symbol,
                Account = order.Account,
                OpenPrice = order.OrderType?.Behavior == OrderTypeBehavior.Conditional ? order.TriggerPrice : OrderPrice,
                Side = order.Side,
                Quantity = order.TotalQuantity,
                ClosePrice = CurrentTPPrice
            };

            var pnl = Core.Instance.CalculatePnL(pnlRequestParameters);

            tpPreviewController.Description = !ErrorMode ? $"{(int)ticks}{j.ll.걩결()}" : loc._(j.ll.갾겥(), args: j.ll.걪걁());
            tpPreviewController.Price = order.Symbol.FormatPrice(CurrentTPPrice);
            tpPreviewController.Pnl = pnl?.NetPnL?.Format();

            var rectangle = new Rectangle(tpPreviewController.Rectangle.X - 3 + 8,
                                          Location.Y - 2 + 8, 4, 4);

            gr.DrawRectangle(slTpTradingToolStyle.PriceLinePen, rectangle);
            gr.DrawLine(slTpTradingToolStyle.PriceLinePen, new Point(rectangle.Left + 2, rectangle.Top), new Point(rectangle.Left + 2, tpPreviewController.Rectangle.Location.Y));
        }

        if (!AlreadyHasTp)
            tpPreviewController.Draw(gr, window);
    }

    public override bool CheckMouseDown(Point point)
    {
        // Preview capture uses CheckIsMouseIn, which raises move events rather than mouse-down,
        // and is refused when that SL or TP already exists.
        IsSlCaptureMouse = slPreviewController.CheckIsMouseIn(point) && !AlreadyHasSl;
        IsTpCaptureMouse = tpPreviewController.CheckIsMouseIn(point) && !AlreadyHasTp;

        // The || chain short-circuits, so only the first part hit raises its mouse-down; the price
        // label reports through CheckIsMouseIn.
        IsMouseCaptured = glyphController.CheckMouseDown(point) ||
                          closeGlyphController.CheckMouseDown(point) ||
                          typeTextController.CheckMouseDown(point) ||
                          quantityTextController.CheckMouseDown(point) ||
                          tradingToolStyle.ShowPriceLabel && priceController.CheckIsMouseIn(point);

        return IsMouseCaptured;
    }

    public override bool CheckIsMouseIn(Point point)
    {
        // Hover flags are cleared first so that parts no longer under the pointer lose their
        // highlight.
        Renew();

        var bodyHovered = Rectangle.Contains(point);
        var glyphHovered = glyphController.CheckIsMouseIn(point);
        var closeGlyphHovered = closeGlyphController.CheckIsMouseIn(point);
        var text1Hovered = typeTextController.CheckIsMouseIn(point);
        var text2Hovered = quantityTextController.CheckIsMouseIn(point);
        var priceHovered = tradingToolStyle.ShowPriceLabel && priceController.CheckIsMouseIn(point);

        // Hovering either text or the price label highlights the glyph, both texts and the close
        // glyph together.
        if (text1Hovered || text2Hovered || priceHovered)
        {
            IsBodyHovered = true;

            glyphController.IsHovered = typeTextController.IsHovered = quantityTextController.IsHovered = closeGlyphController.IsHovered = true;
        }

        if (glyphHovered)
        {
            // A hovered glyph shows the collapse or expand icon in a smaller font; the next Renew
            // restores Glyph at size 12.
            glyphController.Text = IsCollapsed ? j.ll.걺겣() : j.ll.걳걫();
            glyphController.Font = Resources.Fonts.IconsFont10;
            glyphController.IsHovered = true;
        }

        if (closeGlyphHovered)
            closeGlyphController.IsHovered = true;

        // This runs on every hover check, even when the pointer is outside the body.
        ProcessSlTpMoving(point.Y);

        // Only the body rectangle decides the result; hits on the parts affect highlighting only.
        return bodyHovered;
    }

    public override void SetDescription(List<string> description)
    {
        // Only indices 0, 3 and 4 are read, so the list needs at least five entries or an
        // ArgumentOutOfRangeException is thrown.
        quantityTextController.Text = description[0];
        typeTextController.Text = description[3];
        priceController.Text = description[4];
    }

    public override void ProcessMouseUp()
    {
        base.ProcessMouseUp();

        // Capture is released after base handling, whatever the pointer position.
        IsMouseCaptured = false;
    }

    private protected virtual void Renew()
    {
        IsBodyHovered = false;
        glyphController.Text = Glyph;

        glyphController.IsHovered = closeGlyphController.IsHovered = typeTextController.IsHovered = quantityTextController.IsHovered = false;

        glyphController.Font = Resources.Fonts.IconsFont12;
    }

    public override void OnThemeChanged()
    {
        base.OnThemeChanged();
        // These two text rectangles are owned here, so the theme change is forwarded to them
        // explicitly.
        typeTextController?.OnThemeChanged();
        quantityTextController?.OnThemeChanged();
    }
}
