/*
 * Shows, for each ladder row, what the open position of Account in Symbol would earn or lose if
 * the price moved to that row. Draw looks up the position in Core.Instance.Positions before the
 * base drawing and stores it in a field, which DrawCell then reads. With no symbol, no account or
 * no matching position, the column stays empty.
 */
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Profit or loss the open position of the account in the symbol would have at each price.
    /// </summary>
    internal class ProfitLossRenderer : DOMRendererBase
    {
        private readonly ColorResource profitColor = new ColorResource();
        private readonly ColorResource lossColor = new ColorResource();
        private Position position;

        public ProfitLossRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, IRenderingNativeControl nativeControl)
            : base(generalSettings, model)
        {
        }

        public Symbol Symbol { get; set; }

        public Account Account { get; set; }

        public override void Draw(Graphics gr)
        {
            this.position = this.Symbol == null || this.Account == null
                ? null
                : Core.Instance.Positions.FirstOrDefault(p => p.Account == this.Account && p.Symbol == this.Symbol);
            base.Draw(gr);
        }

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            if (this.position == null)
                return;

            // The value is the tick count from the open price to the row price, with the sign
            // flipped for a short position, times the tick cost at the row price, times the
            // quantity. For a long of 2 where CalculateTicks gives 4 and the tick cost is 12.5,
            // the cell shows 100.00; the same short position shows -100.00.
            double ticks = this.Symbol.CalculateTicks(this.position.OpenPrice, item.Price) * (this.position.Side == Side.Buy ? 1 : -1);
            double pnl = ticks * this.Symbol.GetTickCost(item.Price) * this.position.Quantity;
            // Zero counts as profit when choosing the colour.
            this.DrawText(gr, pnl.ToString("0.00"), pnl >= 0 ? this.profitColor.Brush : this.lossColor.Brush, cell);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.profitColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            this.lossColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
        }

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Profit/Loss");
        }

        public override void Dispose()
        {
            this.profitColor.Dispose();
            this.lossColor.Dispose();
            base.Dispose();
        }
    }
}
