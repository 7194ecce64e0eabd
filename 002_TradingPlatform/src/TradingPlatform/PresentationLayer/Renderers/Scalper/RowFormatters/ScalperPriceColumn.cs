/*
 * Draws one side of the market depth book as a column of prices. Each ask or bid item gets a row
 * with the model's tick height: its back color is filled in, a bottom separator is drawn under a
 * horizontal grid, and the symbol-formatted price is centered. OnThemeChanged builds the string
 * format Draw uses, and Localize picks the header by side.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using Platform.Renderers.LadderView.Model;
using  j;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.RowFormatters
{
  internal class ScalperPriceColumn : global::ScalperColumns.ScalperColumn
  {
    /// <summary>
    /// The market depth model whose ask or bid items the column draws.
    /// </summary>
    private readonly MDDataModel dataModel;

    /// <summary>
    /// Side of the book the column shows.
    /// </summary>
    private readonly ScalperDataItemType dataType;

    private StringFormat priceFormat;
    private Color priceFontColor;
    private Brush priceFontBrush;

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

    public ScalperPriceColumn(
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
      // The model supplies the row height and the symbol; without it, nothing beyond the base
      // drawing is painted.
      if (this.model == null)
        return;
      // Any side other than Ask reads the bid items.
      System.Collections.Generic.List<MDDataItem> list = this.dataType == ScalperDataItemType.Ask ? this.dataModel.AskItems : this.dataModel.BidItems;
      for (int index = 0; index < list.Count; ++index)
      {
        MDDataItem mdDataItem = list[index];
        // Items of another type are skipped but still use up their index, so row positions always
        // follow the list index.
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
          string str = this.model.Symbol.FormatPrice(mdDataItem.Price);
          gr.DrawString(str, this.GeneralSettings.MainTextFont, brush, (RectangleF) rect, this.priceFormat);
        }
      }
    }

    public override void OnThemeChanged()
    {
      base.OnThemeChanged();
      // Draw passes priceFormat, which is only assigned here, so it must run before the first
      // Draw.
      this.priceFormat = new StringFormat()
      {
        Alignment = StringAlignment.Center,
        LineAlignment = StringAlignment.Center,
        Trimming = StringTrimming.EllipsisWord,
        FormatFlags = StringFormatFlags.NoWrap
      };
      this.PriceFontColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
    }

    public override void Localize()
    {
      base.Localize();
      // The header string depends on the side, and any non-Ask side gets the bid string.
      this.HeaderText = this.dataType == ScalperDataItemType.Ask ? loc._(ll.걹겝(), null, ll.걹걲()) : loc._(ll.걹걚(), null, ll.걹걲());
    }
  }
}
