using System.Collections.Generic;
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// The ladder's price column: the price of every row, with the best bid and ask, the last
    /// trade, the session's high and low and the row under the mouse marked.
    /// </summary>
    internal class PriceColumnRenderer : ColumnRenderer
    {
        private readonly IMouseOnPriceProvider mouseOnPriceProvider;
        private readonly IPositionInfoProvider positionInfoProvider;

        private readonly ColorResource bidBackColor = new ColorResource();
        private readonly ColorResource askBackColor = new ColorResource();
        private readonly ColorResource lastBackColor = new ColorResource();
        private readonly ColorResource highLowTextColor = new ColorResource();
        private readonly ColorResource zoneBackColor = new ColorResource();

        /// <summary>
        /// Price column of the DOM ladder.
        /// </summary>
        public PriceColumnRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, IRenderingNativeControl nativeControl, IMouseOnPriceProvider mouseOnPriceProvider, IPositionInfoProvider positionInfoProvider)
            : base(generalSettings, model, ScalperDataItemType.Spread)
        {
            this.mouseOnPriceProvider = mouseOnPriceProvider;
            this.positionInfoProvider = positionInfoProvider;
            this.HighLowVisible = true;
        }

        /// <summary>
        /// Price column of one side of the market depth ladder.
        /// </summary>
        public PriceColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model, ScalperDataItemType dataType)
            : base(generalSettings, model, dataType)
        {
        }

        /// <summary>
        /// Shows the rows of the session's high and low in their own colour.
        /// </summary>
        public bool HighLowVisible { get; set; }

        /// <summary>
        /// Shades the rows between the session's low and high.
        /// </summary>
        public bool DayHighLowZoneVisible { get; set; }

        public IEnumerable<NativeMenuItem> GenerateContextMenu()
        {
            return new List<NativeMenuItem>
            {
                new NativeMenuItem
                {
                    Text = loc._("High/Low"),
                    Checked = this.HighLowVisible,
                    Action = item => this.HighLowVisible = !this.HighLowVisible
                },
                new NativeMenuItem
                {
                    Text = loc._("Day High/Low zone"),
                    Checked = this.DayHighLowZoneVisible,
                    Action = item => this.DayHighLowZoneVisible = !this.DayHighLowZoneVisible
                }
            };
        }

        protected override string GetLevelText(MDDataItem item) => this.FormatPrice(item.Price);

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            if (this.DayHighLowZoneVisible && !double.IsNaN(this.model.CurrentHigh) && !double.IsNaN(this.model.CurrentLow)
                && item.Price <= this.model.CurrentHigh && item.Price >= this.model.CurrentLow)
                gr.FillRectangle(this.zoneBackColor.Brush, cell);

            if ((item.AdditionalType & ScalperDataItemAdditionalType.BestBid) != 0)
                gr.FillRectangle(this.bidBackColor.Brush, cell);
            else if ((item.AdditionalType & ScalperDataItemAdditionalType.BestAsk) != 0)
                gr.FillRectangle(this.askBackColor.Brush, cell);

            if ((item.AdditionalType & ScalperDataItemAdditionalType.Last) != 0)
                gr.FillRectangle(this.lastBackColor.Brush, cell);

            var brush = this.HighLowVisible && (item.AdditionalType & (ScalperDataItemAdditionalType.High | ScalperDataItemAdditionalType.Low)) != 0
                ? this.highLowTextColor.Brush
                : this.textColor.Brush;
            this.DrawText(gr, this.FormatPrice(item.Price), brush, cell);

            if (this.positionInfoProvider != null && item.Price == this.positionInfoProvider.PositionPrice)
            {
                var pen = this.positionInfoProvider.PositionSide == Side.Buy ? this.bidBackColor.Pen : this.askBackColor.Pen;
                gr.DrawRectangle(pen, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
            }

            if (this.mouseOnPriceProvider != null && item.Price == this.mouseOnPriceProvider.MouseOnPrice && this.mouseOnPriceProvider.NewOrderRectanglePen != null)
                gr.DrawRectangle(this.mouseOnPriceProvider.NewOrderRectanglePen, cell.X + 1, cell.Y + 1, cell.Width - 3, cell.Height - 3);
        }

        private string FormatPrice(double price) => this.CurrentSymbol != null ? this.CurrentSymbol.FormatPrice(price) : price.ToString();

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            var theme = ThemeManager.Instance.CurrentTheme;
            this.bidBackColor.Color = Color.FromArgb(96, theme.BuyColor);
            this.askBackColor.Color = Color.FromArgb(96, theme.SellColor);
            this.lastBackColor.Color = Color.FromArgb(64, theme.AccentColor);
            this.highLowTextColor.Color = theme.AccentTextColor;
            this.zoneBackColor.Color = Color.FromArgb(32, theme.SecondaryTextColor);
        }

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Price");
        }

        public override void Dispose()
        {
            this.bidBackColor.Dispose();
            this.askBackColor.Dispose();
            this.lastBackColor.Dispose();
            this.highLowTextColor.Dispose();
            this.zoneBackColor.Dispose();
            base.Dispose();
        }
    }
}
