/*
 * Column that draws no data, only a solid bar filling its rectangle, used between the bid and ask
 * sides. It paints with the inherited textColor, which OnThemeChanged sets to the theme's border
 * colour. It reports itself as a separator through IsSeparator.
 */
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Narrow strip between the bid and the ask side of the market depth ladder.
    /// </summary>
    internal class SeparatorColumnRenderer : ColumnRenderer
    {
        public SeparatorColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model)
            : base(generalSettings, model, ScalperDataItemType.Spread)
        {
        }

        public override bool IsSeparator => true;

        public override void Draw(Graphics gr)
        {
            if (!this.Visible)
                return;

            gr.FillRectangle(this.textColor.Brush, this.Rectangle);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.textColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryBorderColor;
        }
    }
}
