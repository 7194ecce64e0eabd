/*
 * Shows a stop-loss or take-profit preview as either a small collapsed button or an expanded strip
 * of plates: a label, a description, an optional price label and an optional PnL value. The
 * IsCollapsed setter switches which child controls are visible, and the Rectangle getter sums the
 * visible widths to give the hit area. Draw sets each plate's Location to the right edge of the
 * one before it, then paints it. The owner is expected to set Location, Description, Price and Pnl
 * before calling Draw.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
  public class SlTPPreviewController : MouseProcessingObject
  {
    private const string SL = "SL";
    private const string TP = "TP";
    private const int MARGIN_RECTANGLE = 5;
    private ButtonController collapsedButton;
    private ButtonController labelButton;
    private TextRectangleController descriptionRectangle;
    private InfoRectangleController priceRectangle;
    private InfoRectangleController pnlRectangle;
    private ShadowController shadowController;
    private bool isCollapsed;
    private bool isHover;
    private Point location;
    private bool isSl;
    private bool isVisible = true;
    private readonly SlTpTradingToolStyle style;

    /// <summary>
    /// Fixed width that the owning control adds when it places a second collapsed preview beside
    /// this one.
    /// </summary>
    public int CollpasedWidth
    {
      get
      {
        return 18;
      }
    }

    public bool IsCollapsed
    {
      get
      {
        return this.isCollapsed;
      }
      set
      {
        // Collapsed shows only the round button; expanded hides it and shows every plate and the
        // shadow. The PnL plate is shown here even with empty text until Pnl is assigned again.
        this.isCollapsed = value;
        this.collapsedButton.IsVisible = value;
        this.labelButton.IsVisible = !value;
        this.descriptionRectangle.IsVisible = !value;
        this.priceRectangle.IsVisible = !value;
        this.pnlRectangle.IsVisible = !value;
        this.shadowController.IsVisible = !value;
      }
    }

    public bool IsHover
    {
      get
      {
        return this.isHover;
      }
      set
      {
        // Hover is pushed into the button, label and description plates so they pick their hover
        // colours; the price and PnL plates have no hover state.
        this.isHover = value;
        this.collapsedButton.IsHovered = value;
        this.labelButton.IsHovered = value;
        this.descriptionRectangle.IsHovered = value;
      }
    }

    public Point Location
    {
      get
      {
        return this.location;
      }
      set
      {
        this.location = value;
      }
    }

    public bool IsVisible
    {
      get
      {
        return this.isVisible;
      }
      set
      {
        this.isVisible = value;
      }
    }

    public string Description
    {
      get
      {
        return this.descriptionRectangle.Text;
      }
      set
      {
        this.descriptionRectangle.Text = value;
      }
    }

    public string Price
    {
      get
      {
        return this.priceRectangle.Text;
      }
      set
      {
        this.priceRectangle.Text = value;
      }
    }

    public string Pnl
    {
      get
      {
        return this.pnlRectangle.Text;
      }
      set
      {
        this.pnlRectangle.Text = value;
        // An empty or null PnL hides its plate, which also drops its width from Rectangle.
        this.pnlRectangle.IsVisible = !string.IsNullOrEmpty(value);
      }
    }

    public override Rectangle Rectangle
    {
      get
      {
        // When collapsed, the hit area is just the button. Otherwise the width is the sum of the
        // visible plates. For example, label 20, description 40, price 50 with ShowPriceLabel, PnL
        // 60 gives 20 + 40 + (50 + 5) + 60 = 175 pixels, starting at the label's location and as
        // tall as the label.
        if (this.IsCollapsed)
          return this.collapsedButton.Rectangle;
        int width = 0;
        int num1 = width + (this.labelButton.IsVisible ? this.labelButton.Rectangle.Width : 0);
        int num2 = num1 + (this.descriptionRectangle.IsVisible ? this.descriptionRectangle.Rectangle.Width : 0);
        // The extra 5 matches the gap that Draw leaves before the price plate.
        int num3 = num2 + (this.style.ShowPriceLabel && this.priceRectangle.IsVisible ? this.priceRectangle.Rectangle.Width + 5 : 0);
        int num4 = num3 + (this.pnlRectangle.IsVisible ? this.pnlRectangle.Rectangle.Width : 0);
        return new Rectangle(this.labelButton.Location, new Size(num4, this.labelButton.Rectangle.Height));
      }
    }

    public SlTPPreviewController(bool isSl, SlTpTradingToolStyle slTpTradingToolStyle)
    {
      this.isSl = isSl;
      this.style = slTpTradingToolStyle;
      this.collapsedButton = new ButtonController();
      this.labelButton = new ButtonController();
      this.descriptionRectangle = new TextRectangleController();
      this.priceRectangle = new InfoRectangleController();
      this.pnlRectangle = new InfoRectangleController();
      this.shadowController = new ShadowController();
      // The child controls must exist before they are styled. Collapsing comes last because its
      // setter writes to every child, so each preview starts as a collapsed button.
      this.InitializeControls();
      this.OnThemeChanged();
      this.IsCollapsed = true;
    }

    public override bool CheckIsMouseIn(Point point)
    {
      // The IsHover assignment below also writes collapsedButton.IsHovered, so the button's final
      // hover state follows the whole Rectangle, not this first test.
      bool flag = this.collapsedButton.CheckIsMouseIn(point);
      this.collapsedButton.IsHovered = flag;
      this.IsHover = this.Rectangle.Contains(point);
      return this.IsHover;
    }

    private void InitializeControls()
    {
      this.collapsedButton.Font = Resources.Fonts.UbuntuMedium10;
      // The button and the label take one of two texts depending on whether this is the stop-loss
      // or the take-profit preview.
      this.collapsedButton.Text = this.isSl ? j.ll.걤겈() : j.ll.걤걻();
      this.collapsedButton.TextYCorrection = this.isSl ? -1 : -1;
      this.collapsedButton.TextXCorrection = this.isSl ? 0 : 0;
      this.labelButton.Text = this.isSl ? j.ll.걤겈() : j.ll.걤걻();
      this.labelButton.Font = Resources.Fonts.UbuntuMedium10;
      this.labelButton.TextXCorrection = -1;
      this.labelButton.TextYCorrection = this.isSl ? -2 : -2;
      this.labelButton.EdgeFilter = RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.BottomLeft;
      this.descriptionRectangle.Font = Resources.Fonts.UbuntuBold10;
      this.descriptionRectangle.EdgeFilter = RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomRight;
      this.descriptionRectangle.TextYCorrection = -2;
      this.priceRectangle.Font = Resources.Fonts.UbuntuMedium10;
      this.priceRectangle.TextYCorrection = -2;
      this.priceRectangle.EdgeFilter = RectangleEdgeFilter.All;
      this.pnlRectangle.Font = Resources.Fonts.UbuntuMedium10;
      this.pnlRectangle.TextAlignment = StringAlignment.Far;
      this.pnlRectangle.TextYCorrection = -2;
      this.pnlRectangle.EdgeFilter = RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.BottomLeft;
    }

    public void Draw(Graphics gr, ChartWindow ww)
    {
      if (!this.IsVisible)
        return;
      // Read before this call moves the child controls, so it uses the locations left from the
      // previous Draw.
      Rectangle rectangle = this.Rectangle;
      // When expanded, a price line runs from 5 pixels left of the preview to the window's right
      // edge, 1 pixel below the middle of the PnL plate's height.
      if (!this.IsCollapsed)
        gr.DrawLine(this.style.PriceLinePen, new Point(this.Location.X - 5, this.Location.Y + this.pnlRectangle.Rectangle.Height / 2 + 1), new Point(ww.ClientRectangle.Right, this.Location.Y + this.pnlRectangle.Rectangle.Height / 2 + 1));
      // The shadow is painted first so that the plates drawn afterwards cover it.
      this.shadowController.Draw(gr, this.style.PlateBackgroundStyle.Brush, rectangle);
      this.collapsedButton.Location = this.Location;
      this.collapsedButton.Draw(gr);
      this.labelButton.Location = this.Location;
      this.labelButton.Draw(gr, this.style.PlateStyle.Brush, this.style.PlateStyle.Pen, this.style.PlateTextStyle.Brush);
      // Each plate starts at the previous plate's right edge, so all of them line up on
      // Location.Y.
      this.descriptionRectangle.Location = new Point(this.labelButton.Rectangle.Right, this.Location.Y);
      this.descriptionRectangle.Draw(gr, this.style.PlateStyle.Brush, this.style.PlateStyle.Pen, this.style.PlateTextStyle.Brush);
      int right = this.descriptionRectangle.Rectangle.Right;
      // With the price label off, the PnL plate is placed right after the description plate.
      if (this.style.ShowPriceLabel)
      {
        this.priceRectangle.Location = new Point(right + 5, this.Location.Y);
        this.priceRectangle.Draw(gr, this.style.PriceLabelBackgroundStyle.Brush, this.style.PriceLabelBackgroundStyle.Pen, this.style.PriceLabelTextStyle.Brush);
        right = this.priceRectangle.Rectangle.Right;
      }
      // Stops before the PnL plate when there is no PnL text.
      if (string.IsNullOrEmpty(this.Pnl))
        return;
      this.pnlRectangle.Location = new Point(right + 5, this.Location.Y);
      this.pnlRectangle.Draw(gr, this.style.PriceLabelBackgroundStyle.Brush, this.style.PriceLabelBackgroundStyle.Pen, this.style.PriceLabelTextStyle.Brush);
    }

    public override void OnThemeChanged()
    {
      base.OnThemeChanged();
      // Pens and brushes are rebuilt from the current theme on every call, covering both the
      // normal and hover looks of the collapsed button. The other plates take their brushes from
      // the style at draw time instead.
      this.collapsedButton.BorderPen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
      this.collapsedButton.BorderPenHover = new Pen(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
      this.collapsedButton.TextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
      this.collapsedButton.TextBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
      this.collapsedButton.BackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
      this.collapsedButton.BackBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
    }
  }
}
