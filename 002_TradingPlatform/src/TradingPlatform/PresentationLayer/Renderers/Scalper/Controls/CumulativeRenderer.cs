/*
 * Draws each row's cumulative Level 2 size as text over a translucent bar in the bid or ask
 * colour. Draw first scans all model items for the largest cumulative size and stores it, then
 * lets the base draw the rows. Every bar in one pass is therefore scaled against the same maximum.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Cumulative Level 2 size at each price: the sum of the sizes from the best price out to the
    /// row, with a bar relative to the deepest cumulative size shown.
    /// </summary>
    internal class CumulativeRenderer : DOMRendererBase
    {
        private readonly ColorResource bidColor = new ColorResource();
        private readonly ColorResource askColor = new ColorResource();
        /// <summary>
        /// Set at the start of each Draw. It stays zero when the model is null or no item has a
        /// positive cumulative size.
        /// </summary>
        private double maxCumulative;

        public CumulativeRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, IRenderingNativeControl nativeControl)
            : base(generalSettings, model)
        {
        }

        public override void Draw(Graphics gr)
        {
            // The maximum covers every item in the model, not only the visible rows.
            this.maxCumulative = 0;
            if (this.model != null)
                foreach (var item in this.model.Items)
                    this.maxCumulative = Math.Max(this.maxCumulative, item.Cumulative);

            base.Draw(gr);
        }

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            // Spread rows and rows with no cumulative size stay blank.
            if (item.Type == ScalperDataItemType.Spread || item.Cumulative <= 0)
                return;

            if (this.maxCumulative > 0)
            {
                // Example: a 120-pixel cell with cumulative 250 and maximum 1000 gives a 30-pixel
                // bar. The row with the maximum fills the cell.
                int width = (int)(cell.Width * item.Cumulative / this.maxCumulative);
                gr.FillRectangle(item.Type == ScalperDataItemType.Ask ? this.askColor.Brush : this.bidColor.Brush, cell.X, cell.Y + 1, width, cell.Height - 2);
            }

            this.DrawText(gr, this.FormatQuantity(item.Cumulative), this.textColor.Brush, cell);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // Alpha 64 keeps the bars translucent so the text stays readable.
            this.bidColor.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.BuyColor);
            this.askColor.Color = Color.FromArgb(64, ThemeManager.Instance.CurrentTheme.SellColor);
        }

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Cumulative");
        }

        public override void Dispose()
        {
            this.bidColor.Dispose();
            this.askColor.Dispose();
            base.Dispose();
        }
    }
}
