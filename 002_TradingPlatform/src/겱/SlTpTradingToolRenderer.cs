/*
 * Draws the chart control for an open Position: a glyph, two text plates, a close glyph, an
 * optional price label, and stop-loss and take-profit previews for adding orders. Draw lays the
 * parts out from left to right, each one starting at the previous part's right edge.
 * CheckIsMouseIn rebuilds hover state on every call and CheckMouseDown decides what captures the
 * mouse. When a preview is expanded, it rounds the dragged price to the tick size, counts ticks
 * from the open price and asks Core.Instance.CalculatePnL for the result. Collapsing this control
 * also sets Collapsed on the views found for the position's existing SL and TP orders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 겱
{
  internal class 겱겈 : TradingObjectControl
  {
    private const string TRADING_BUTTONS_ICONS_CLOSE = "\uE93D";
    private Position position;
    private TradingTextRectangle mainTextRectangle;
    private TradingTextRectangle secondaryTextRectangle;
    /// <summary>
    /// Overwritten with the latest pointer position on each CheckIsMouseIn call.
    /// </summary>
    private Point lastMousePoint;
    private ChartTradingToolsRenderer renderer;

    protected override string Glyph
    {
      get
      {
        return j.ll.걪견();
      }
    }

    public override bool IsCollapsed
    {
      get
      {
        return base.IsCollapsed;
      }
      set
      {
        // Returns early when nothing changes, so the orders' views are only updated on a real
        // change.
        if (this.IsCollapsed == value)
          return;
        base.IsCollapsed = value;
        this.mainTextRectangle.IsVisible = !value;
        this.secondaryTextRectangle.IsVisible = !value;
        // For each of the stop-loss and take-profit orders that exists, the object that renderer.겅
        // returns for the order id and the SlTpTradingToolView type, when not null, gets Collapsed
        // set to the new value.
        Order stopLoss = this.Position.StopLoss;
        if (stopLoss != null)
        {
          TradingToolViewBase tradingToolById = this.renderer.겅(stopLoss.Id, typeof (걤.SlTpTradingToolView));
          if (tradingToolById != null)
            tradingToolById.Collapsed = this.IsCollapsed;
        }
        Order takeProfit = this.Position.TakeProfit;
        if (takeProfit == null)
          return;
        TradingToolViewBase tradingToolById1 = this.renderer.겅(takeProfit.Id, typeof (걤.SlTpTradingToolView));
        if (tradingToolById1 == null)
          return;
        tradingToolById1.Collapsed = this.IsCollapsed;
      }
    }

    /// <summary>
    /// True once the position already has a take-profit order. Such a preview can't capture the
    /// mouse and is not drawn.
    /// </summary>
    public override bool AlreadyHasTp
    {
      get
      {
        return this.Position.TakeProfit != null;
      }
    }

    public override bool AlreadyHasSl
    {
      get
      {
        return this.Position.StopLoss != null;
      }
    }

    public Position Position
    {
      get
      {
        return this.position;
      }
      set
      {
        this.position = value;
      }
    }

    protected override bool AllowTP
    {
      get
      {
        // Returns false while the renderer hides orders. Otherwise it asks TradingOperations with
        // only Position filled in, and any status other than Ok refuses.
        if (!this.renderer.ShowOrders)
          return false;
        AllowedResult tradingOperationResult = TradingOperations.IsOrderTpAllowed(new TradingOperationParameters()
        {
          Position = this.Position
        });
        return tradingOperationResult.Status == TradingOperationStatus.Ok;
      }
    }

    protected override bool AllowSL
    {
      get
      {
        if (!this.renderer.ShowOrders)
          return false;
        AllowedResult tradingOperationResult = TradingOperations.IsOrderSlAllowed(new TradingOperationParameters()
        {
          Position = this.Position
        });
        return tradingOperationResult.Status == TradingOperationStatus.Ok;
      }
    }

    public override bool IsBuy
    {
      get
      {
        return base.IsBuy;
      }
      set
      {
        // The chained assignment gives both text plates and the base the same side value, and only
        // when it changes.
        if (this.IsBuy == value)
          return;
        bool flag;
        this.mainTextRectangle.IsBuy = flag = this.secondaryTextRectangle.IsBuy = value;
        base.IsBuy = flag;
      }
    }

    public 겱겈(Position position, ChartTradingToolsRenderer renderer, TradingToolBaseStyle descriptionController, SlTpTradingToolStyle tradingToolStyle)
      : base(descriptionController, tradingToolStyle)
    {
      // The text plates are built with the side before Initialize, because Initialize styles them.
      // IsBuy is set last, once they exist.
      bool flag = position.Side == Side.Buy;
      this.mainTextRectangle = new TradingTextRectangle(flag);
      this.secondaryTextRectangle = new TradingTextRectangle(flag);
      this.Position = position;
      this.renderer = renderer;
      this.Initialize();
      this.SubscribeEvents();
      // Calls this type's empty override, not the base implementation.
      this.OnThemeChanged();
      this.IsBuy = flag;
    }

    public override void Initialize()
    {
      base.Initialize();
      this.mainTextRectangle.Font = Fonts.UbuntuBold10;
      this.mainTextRectangle.TextAlignment = StringAlignment.Far;
      this.mainTextRectangle.TextXCorrection = 0;
      this.mainTextRectangle.TextYCorrection = -2;
      this.secondaryTextRectangle.Font = Fonts.UbuntuRegular10;
      this.secondaryTextRectangle.TextAlignment = StringAlignment.Near;
      this.secondaryTextRectangle.TextXCorrection = 0;
      this.secondaryTextRectangle.TextYCorrection = -2;
    }

    public override void Draw(Graphics gr, ChartWindow window)
    {
      base.Draw(gr, window);
      // Buy and sell positions get separate plate, hover and text styles, chosen once per frame.
      ColorResource colorResource1 = this.IsBuy ? this.tradingToolStyle.BuyPlateStyle : this.tradingToolStyle.SellPlateStyle;
      ColorResource colorResource2 = this.IsBuy ? this.tradingToolStyle.BuyPlateHoverStyle : this.tradingToolStyle.SellPlateHoverStyle;
      Brush brush1 = this.IsBuy ? this.tradingToolStyle.BuyPlateTextStyle.Brush : this.tradingToolStyle.SellPlateTextStyle.Brush;
      Brush brush2 = this.IsBuy ? this.tradingToolStyle.BuyPlateTextHoverStyle.Brush : this.tradingToolStyle.SellPlateTextHoverStyle.Brush;
      // The shadow appears when the control is expanded, or when it is hovered and the price label
      // is on.
      if (this.IsHovered && this.tradingToolStyle.ShowPriceLabel || !this.IsCollapsed)
        this.shadowController.Draw(gr, this.tradingToolStyle.PlateBackgroundStyle.Brush, this.Rectangle);
      this.glyphController.Location = this.Location;
      this.glyphController.Draw(gr, colorResource1.Brush, colorResource2.Brush, colorResource1.Pen, colorResource2.Pen, brush1, brush2);
      this.mainTextRectangle.Location = new Point(this.glyphController.Rectangle.Right, this.Location.Y);
      this.mainTextRectangle.Draw(gr, colorResource1.Brush, colorResource2.Brush, colorResource1.Pen, colorResource2.Pen, brush1, brush2);
      this.secondaryTextRectangle.Location = new Point(this.mainTextRectangle.Rectangle.Right, this.Location.Y);
      this.secondaryTextRectangle.Draw(gr, colorResource1.Brush, colorResource2.Brush, colorResource1.Pen, colorResource2.Pen, brush1, brush2);
      this.closeGlyphController.Location = new Point(this.secondaryTextRectangle.Rectangle.Right, this.Location.Y);
      this.closeGlyphController.Draw(gr, colorResource1.Brush, colorResource2.Brush, colorResource1.Pen, colorResource2.Pen, brush1, brush2);
      if (this.tradingToolStyle.ShowPriceLabel)
      {
        // When collapsed, the price label sits 5 pixels after the glyph; when expanded, it sits
        // after the close glyph.
        if (this.IsCollapsed)
          this.priceController.Location = new Point(this.glyphController.Rectangle.Right + 5, this.Location.Y);
        else
          this.priceController.Location = new Point(this.closeGlyphController.Rectangle.Right + 5, this.Location.Y);
        this.priceController.Draw(gr, this.tradingToolStyle.PriceLabelBackgroundStyle.Brush, this.tradingToolStyle.PriceLabelBackgroundStyle.Pen, this.tradingToolStyle.PriceLabelTextStyle.Brush);
      }
      // The preview drawn second ends up on top, so the stop-loss preview is drawn last while it
      // is hovered and holds the mouse. Otherwise the take-profit preview is drawn last.
      if (this.IsSlHovered && this.IsSlCaptureMouse)
      {
        this.DrawTpPreview(gr, window);
        this.DrawSlPreview(gr, window);
      }
      else
      {
        this.DrawSlPreview(gr, window);
        this.DrawTpPreview(gr, window);
      }
    }

    public override bool CheckMouseDown(Point point)
    {
      // A preview captures the mouse only when the pointer is over it and no order of that kind
      // exists yet.
      this.IsSlCaptureMouse = this.slPreviewController.CheckIsMouseIn(point) && !this.AlreadyHasSl;
      this.IsTpCaptureMouse = this.tpPreviewController.CheckIsMouseIn(point) && !this.AlreadyHasTp;
      // The || stops at the first part that accepts the press, so later parts don't get
      // CheckMouseDown.
      this.IsMouseCaptured = this.glyphController.CheckMouseDown(point) || this.closeGlyphController.CheckMouseDown(point) || this.secondaryTextRectangle.CheckMouseDown(point) || this.mainTextRectangle.CheckMouseDown(point);
      return this.IsMouseCaptured;
    }

    public override bool CheckIsMouseIn(Point point)
    {
      // Hover is cleared first and then rebuilt from this point, so parts the pointer has left
      // lose their highlight.
      this.ResetHoverState();
      bool flag1 = this.glyphController.CheckIsMouseIn(point);
      bool flag2 = this.Rectangle.Contains(point);
      // The results are ignored here; the calls are made so that each preview updates its own
      // hover state.
      this.slPreviewController.CheckIsMouseIn(point);
      this.tpPreviewController.CheckIsMouseIn(point);
      bool flag3 = this.mainTextRectangle.CheckIsMouseIn(point);
      bool flag4 = this.secondaryTextRectangle.CheckIsMouseIn(point);
      bool flag5 = this.closeGlyphController.CheckIsMouseIn(point);
      // Hovering either text plate highlights the glyph, both text plates and the close glyph
      // together.
      if (flag3 | flag4)
      {
        this.glyphController.IsHovered = this.mainTextRectangle.IsHovered = this.closeGlyphController.IsHovered = this.secondaryTextRectangle.IsHovered = true;
      }
      // On hover, the glyph shows one of two icons depending on IsCollapsed, in the smaller icon
      // font; ResetHoverState puts back the default icon at size 12.
      if (flag1)
      {
        this.glyphController.Text = this.IsCollapsed ? j.ll.걺겣() : j.ll.걳걫();
        this.glyphController.Font = Fonts.IconsFont10;
        this.glyphController.IsHovered = true;
      }
      if (flag5)
        this.closeGlyphController.IsHovered = true;
      this.lastMousePoint = point;
      // The pointer's Y is passed on every move so that a captured preview can follow it.
      this.ProcessSlTpMoving(point.Y);
      return this.Rectangle.Contains(point);
    }

    public override void ProcessMouseUp()
    {
      this.IsMouseCaptured = false;
      base.ProcessMouseUp();
    }

    private void ResetHoverState()
    {
      // The same icon that the Glyph property returns, restored before every hover test.
      this.glyphController.Text = j.ll.걪견();
      this.glyphController.IsHovered = this.mainTextRectangle.IsHovered = this.closeGlyphController.IsHovered = this.secondaryTextRectangle.IsHovered = false;
      this.glyphController.Font = Fonts.IconsFont12;
    }

    public override void SetDescription(List<string> description)
    {
      // An empty list leaves the texts unchanged. Any other list must have at least three items,
      // [0] main text, [1] secondary text and [2] price label; with one or two items the indexer
      // throws.
      if (!description.Any<string>())
        return;
      this.mainTextRectangle.Text = description[0];
      this.secondaryTextRectangle.Text = description[1];
      this.priceController.Text = description[2];
    }

    private void DrawSlPreview(Graphics gr, ChartWindow window)
    {
      // The preview is skipped while the renderer hides orders or placing a stop loss is refused.
      if (!this.AllowSL)
        return;
      // A collapsed preview sits 5 pixels past the price label, or past the close glyph when the
      // price label is off.
      if (this.slPreviewController.IsCollapsed)
      {
        this.slPreviewController.Location = new Point((this.tradingToolStyle.ShowPriceLabel ? this.priceController.Rectangle.Right : this.closeGlyphController.Rectangle.Right) + 5, this.Location.Y);
      }
      else
      {
        // The rounded price is stored back, so the dragged stop-loss price stays on the tick grid
        // between frames.
        this.CurrentSLPrice = this.Position.Symbol.RoundPriceToTickSize(this.CurrentSLPrice, double.NaN);
        double d2 = this.Position.Symbol.RoundPriceToTickSize(this.Position.OpenPrice, double.NaN);
        double CurrentSLPrice = this.CurrentSLPrice;
        // The tick count between the rounded open price and the stop price is cast to int, which
        // truncates toward zero; -12.7 becomes -12.
        decimal num2 = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.Position.Symbol, d2, (decimal) (CurrentSLPrice - d2));
        PnLRequestParameters requestParameters = new PnLRequestParameters()
        {
          Symbol = this.Position.Symbol,
          Account = this.Position.Account,
          OpenPrice = this.Position.OpenPrice,
          Side = this.Position.Side,
          Quantity = this.Position.Quantity,
          ClosePrice = this.CurrentSLPrice
        };
        // The PnL request uses the unrounded open price and the rounded stop price as the close.
        PnL pnL = Core.Instance.CalculatePnL(requestParameters);
        string str = ((int) num2).ToString() + j.ll.걩결();
        // In error mode, the description shows a localized message instead of the tick distance.
        if (this.ErrorMode)
          this.slPreviewController.Description = loc._(j.ll.갾겥(), null, j.ll.걪걒());
        else
          this.slPreviewController.Description = str;
        this.slPreviewController.Price = this.Position.Symbol.FormatPrice(this.CurrentSLPrice);
        // A null PnL or NetPnL gives a null string, which hides the PnL plate through the Pnl
        // setter.
        this.slPreviewController.Pnl = pnL?.NetPnL?.Format();
        // A 4x4 marker at preview X + 5 and this control's Y + 6; for a preview at X 200 with Y
        // 100 that is (205,106). A line then runs from the marker's bottom, at its centre x, to
        // the preview's top.
        Rectangle rectangle = new Rectangle(this.slPreviewController.Rectangle.X - 3 + 8, this.Location.Y - 2 + 8, 4, 4);
        gr.DrawRectangle(this.slTpTradingToolStyle.PriceLinePen, rectangle);
        gr.DrawLine(this.slTpTradingToolStyle.PriceLinePen, new Point(rectangle.Left + 2, rectangle.Bottom), new Point(rectangle.Left + 2, this.slPreviewController.Rectangle.Location.Y));
      }
      // The marker and values above are still updated, but the preview itself is drawn only while
      // no stop-loss order exists.
      if (this.AlreadyHasSl)
        return;
      this.slPreviewController.Draw(gr, window);
    }

    private void DrawTpPreview(Graphics gr, ChartWindow window)
    {
      if (!this.AllowTP)
        return;
      if (this.tpPreviewController.IsCollapsed)
      {
        // When no stop loss exists, room is left for the collapsed SL button. With the price label
        // ending at 300, the SL button starts at 305 and the TP button at 300 + 18 + 5 + 5 = 328;
        // with a stop loss in place, the TP button starts at 305.
        this.tpPreviewController.Location = new Point((this.tradingToolStyle.ShowPriceLabel ? this.priceController.Rectangle.Right : this.closeGlyphController.Rectangle.Right) + (!this.AlreadyHasSl ? this.slPreviewController.CollpasedWidth + 5 : 0) + 5, this.Location.Y);
      }
      else
      {
        this.CurrentTPPrice = this.Position.Symbol.RoundPriceToTickSize(this.CurrentTPPrice, double.NaN);
        double d2 = this.Position.Symbol.RoundPriceToTickSize(this.Position.OpenPrice, double.NaN);
        double CurrentTPPrice = this.CurrentTPPrice;
        decimal num2 = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Model.PriceHelper.GetTickCount(this.Position.Symbol, d2, (decimal) (CurrentTPPrice - d2));
        PnLRequestParameters requestParameters = new PnLRequestParameters()
        {
          Symbol = this.Position.Symbol,
          Account = this.Position.Account,
          OpenPrice = this.Position.OpenPrice,
          Side = this.Position.Side,
          Quantity = this.Position.Quantity,
          ClosePrice = this.CurrentTPPrice
        };
        PnL pnL = Core.Instance.CalculatePnL(requestParameters);
        string str = ((int) num2).ToString() + j.ll.걩결();
        if (this.ErrorMode)
          this.tpPreviewController.Description = loc._(j.ll.갾겥(), null, j.ll.걪걒());
        else
          this.tpPreviewController.Description = str;
        this.tpPreviewController.Price = this.Position.Symbol.FormatPrice(this.CurrentTPPrice);
        this.tpPreviewController.Pnl = pnL?.NetPnL?.Format();
        Rectangle rectangle = new Rectangle(this.tpPreviewController.Rectangle.X - 3 + 8, this.Location.Y - 2 + 8, 4, 4);
        gr.DrawRectangle(this.slTpTradingToolStyle.PriceLinePen, rectangle);
        // Unlike the stop-loss connector, this one starts at the marker's top edge.
        gr.DrawLine(this.slTpTradingToolStyle.PriceLinePen, new Point(rectangle.Left + 2, rectangle.Top), new Point(rectangle.Left + 2, this.tpPreviewController.Rectangle.Location.Y));
      }
      if (this.AlreadyHasTp)
        return;
      this.tpPreviewController.Draw(gr, window);
    }

    /// <summary>
    /// Empty, and it does not call the base implementation.
    /// </summary>
    public override void OnThemeChanged()
    {
    }
  }
}
