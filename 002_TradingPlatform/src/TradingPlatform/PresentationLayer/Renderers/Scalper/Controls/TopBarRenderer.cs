/*
 * Draws a one-line header bar that shows the model's symbol name followed by its last, bid and ask
 * prices in the symbol's price format. The theme sets the bar's background and text colour, and
 * each Draw call builds the text fresh from the symbol's current values.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Bar above the market depth ladder with the symbol, its last price and its best bid and ask.
    /// </summary>
    internal class TopBarRenderer : ScalperRendererBase
    {
        private readonly ScalperGeneralSettings generalSettings;
        private readonly Level2ModelBase model;
        private readonly ColorResource textColor = new ColorResource();
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        public TopBarRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model)
        {
            this.generalSettings = generalSettings;
            this.model = model;
        }

        public override void Draw(Graphics gr)
        {
            // A hidden bar or one with zero height draws nothing, not even the base.
            if (!this.Visible || this.Rectangle.Height == 0)
                return;

            // The base draws first, so the text lands on top of it. With no symbol, only the base
            // is drawn.
            base.Draw(gr);
            var symbol = this.model?.Symbol;
            if (symbol == null)
                return;

            // A price that is NaN shows as "-", so an empty quote doesn't print "NaN".
            string text = string.Format("{0}   {1}: {2}   {3}: {4}   {5}: {6}", symbol.Name,
                loc._("Last"), double.IsNaN(symbol.Last) ? "-" : symbol.FormatPrice(symbol.Last),
                loc._("Bid"), double.IsNaN(symbol.Bid) ? "-" : symbol.FormatPrice(symbol.Bid),
                loc._("Ask"), double.IsNaN(symbol.Ask) ? "-" : symbol.FormatPrice(symbol.Ask));
            // The text keeps 6 px of padding on each side. Because the format doesn't wrap, a line
            // that is too long ends in an ellipsis.
            gr.DrawString(text, this.generalSettings.MainTextFont, this.textColor.Brush, new Rectangle(this.Rectangle.X + 6, this.Rectangle.Y, this.Rectangle.Width - 12, this.Rectangle.Height), this.format);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.BackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            this.textColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }

        public override void Dispose()
        {
            this.textColor.Dispose();
            base.Dispose();
        }
    }
}
