/*
 * Draws one side of the market depth book as a column of sizes. Each ask or bid item gets a row
 * with the model's tick height, filled with its back color and an optional separator. The size is
 * formatted through the settings' quantity formatter, in lots when
 * ScalperRendererBase.DisplayQuantityInLots is set. TotalValue gives the side's total, taken from
 * the symbol when it is known and from the model otherwise, and TotalText formats it the same way.
 * OnThemeChanged builds the string formats Draw uses, and Localize picks the header by side.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using Platform.Renderers.LadderView.Model;
using  j;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.RowFormatters
{
  internal class ScalperSizeColumn : global::ScalperColumns.ScalperColumn
  {
    /// <summary>
    /// The market depth model whose ask or bid items the column draws.
    /// </summary>
    private readonly MDDataModel dataModel;

    /// <summary>
    /// Side of the book the column shows.
    /// </summary>
    private readonly ScalperDataItemType dataType;

    private StringFormat bidFormat;
    private StringFormat askFormat;
    private StringFormat centerFormat;
    private Color priceFontColor;
    private Brush priceFontBrush;
    public bool flag;

    /// <summary>
    /// The setter rebuilds the brush so the color and the brush stay in step.
    /// </summary>
    private Color PriceFontColor
    {
      get => this.priceFontColor;
      set
      {
        this.priceFontColor = value;
        this.priceFontBrush = new SolidBrush(this.priceFontColor);
      }
    }

    public override double TotalValue
    {
      get
      {
        switch (this.dataType)
        {
          case ScalperDataItemType.Bid:
            // The symbol's total buy quantity is preferred. A NaN there falls back to the model's
            // BidsTotal.
            return !double.IsNaN(this.dataModel.Symbol.TotalBuyQuantity) ? this.dataModel.Symbol.TotalBuyQuantity : this.dataModel.BidsTotal;
          case ScalperDataItemType.Ask:
            // The symbol's total sell quantity is preferred. A NaN there falls back to the model's
            // AsksTotal.
            return !double.IsNaN(this.dataModel.Symbol.TotalSellQuantity) ? this.dataModel.Symbol.TotalSellQuantity : this.dataModel.AsksTotal;
          default:
            // Any other item type has no total, so NaN is passed on to the formatter.
            return double.NaN;
        }
      }
    }

    /// <summary>
    /// The total uses the same formatter and lot setting as the row sizes, so both stay consistent.
    /// </summary>
    public override string TotalText => this.GeneralSettings.FormattedValueProvider.FormatQuantity(this.TotalValue, this.dataModel.Symbol, ScalperRendererBase.DisplayQuantityInLots);

    public ScalperSizeColumn(
      ScalperGeneralSettings generalSettings,
      MDDataModel dataModel,
      ScalperDataItemType type)
      : base(generalSettings, dataModel)
    {
      this.dataModel = dataModel;
      this.dataType = type;
    }

    public override void Draw(Graphics gr)
    {
      if (!this.Visible)
        return;
      base.Draw(gr);
      if (this.model == null)
        return;
      // Any side other than Ask reads the bid items.
      System.Collections.Generic.List<MDDataItem> list = this.dataType == ScalperDataItemType.Ask ? this.dataModel.AskItems : this.dataModel.BidItems;
      for (int index = 0; index < list.Count; ++index)
      {
        MDDataItem mdDataItem = list[index];
        // Skipped items still use up their index, so rows line up with the same list positions as
        // the price column.
        if (mdDataItem.Type == this.dataType)
        {
          // Example: column Y 100, tick height 18 and index 3 give a row top of 154.
          int y = this.Rectangle.Y + index * this.model.Tick_HeightPixel;
          Rectangle rect = new Rectangle(this.Rectangle.X, y, this.Rectangle.Width, this.model.Tick_HeightPixel);
          SolidBrush solidBrush = new SolidBrush(mdDataItem.BackColor);
          gr.FillRectangle(solidBrush, rect);
          if (this.GeneralSettings.GridType == GridType.Horizontal)
            gr.DrawLine(mdDataItem.separatorPen, rect.X, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
          Brush brush = new SolidBrush(mdDataItem.FontColor);
          // Each row size is formatted for the model's symbol, in lots when the static flag is
          // set.
          string str = this.GeneralSettings.FormattedValueProvider.FormatQuantity(mdDataItem.Size, this.model.Symbol, ScalperRendererBase.DisplayQuantityInLots);
          // Ask sizes are right-aligned and bid sizes left-aligned.
          StringFormat format = this.dataType == ScalperDataItemType.Ask ? this.askFormat : this.bidFormat;
          gr.DrawString(str, this.GeneralSettings.MainTextFont, brush, (RectangleF) rect, format);
        }
      }
    }

    public override void OnThemeChanged()
    {
      base.OnThemeChanged();
      // Draw reads bidFormat and askFormat, which are only assigned here, so this must run before
      // the first Draw.
      this.bidFormat = new StringFormat()
      {
        Alignment = StringAlignment.Near,
        LineAlignment = StringAlignment.Center,
        Trimming = StringTrimming.EllipsisWord,
        FormatFlags = StringFormatFlags.NoWrap
      };
      this.askFormat = new StringFormat()
      {
        Alignment = StringAlignment.Far,
        LineAlignment = StringAlignment.Center,
        Trimming = StringTrimming.EllipsisWord,
        FormatFlags = StringFormatFlags.NoWrap
      };
      this.centerFormat = new StringFormat()
      {
        Alignment = StringAlignment.Center,
        LineAlignment = StringAlignment.Center,
        Trimming = StringTrimming.EllipsisWord,
        FormatFlags = StringFormatFlags.NoWrap
      };
      this.PriceFontColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
    }

    public override void Localize()
    {
      base.Localize();
      // The header string depends on the side, and any non-Ask side gets the bid string.
      this.HeaderText = this.dataType == ScalperDataItemType.Ask ? loc._(ll.걹걖(), null, ll.걹걈()) : loc._(ll.걹걀(), null, ll.걹걈());
    }
  }
}
