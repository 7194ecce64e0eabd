/*
 * Draws the quote bar's toolbar. The background is drawn inside a rectangle inset from the client
 * area, using a brush and pen that start from a fixed colour and are replaced by the theme's
 * secondary back colour on the first theme change. RefreshItems re-pulls the values of the quote
 * items.
 */
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;

using System.Drawing;
using Color = System.Drawing.Color;

namespace TradingPlatform.PresentationLayer.Renderers.Level1Bar
{
    public class Level1ToolbarRenderer : ToolBarRenderer
    {
        Brush backBrush = new SolidBrush(Color.FromArgb(26, 36, 44));
        Pen pen = new Pen(Color.FromArgb(26, 36, 44),1);
        public Level1ToolbarRenderer(IRenderingNativeControl native) : base(native)
        {

        }

        /// <summary>
        /// For example, a 200×45 client area at (0,0) gives a border rectangle at X 5 that is 190
        /// wide and 40 high: 5 pixels of margin on each side and 5 trimmed from the bottom.
        /// </summary>
        protected override void DrawBackGround(Graphics gr, Rectangle clientRectangle)
        {
            base.DrawBackGround(gr, clientRectangle);

            Rectangle borderRect = clientRectangle;
            borderRect.Width -= 10;
            borderRect.X += 5;

            borderRect.Height -= 5;
            global::걼.걼걽.겅(gr, borderRect, 5, null, backBrush, default(Color), pen, false, null, null, false, false, 2);
        }

        /// <summary>
        /// Items are updated first, then the brush, pen and both scroll arrows take the theme's
        /// secondary back colour.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            foreach (var item in this.Items)
            {
                item.OnThemeChanged();
            }

            backBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            pen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);

            this.leftArrow.BackGroundColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            this.rightArrow.BackGroundColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

        }

        /// <summary>
        /// Separators are skipped; percent items count because they derive from the quote item
        /// type. BGisDirty is called once after all the values are updated rather than once per
        /// item.
        /// </summary>
        public void RefreshItems()
        {
            foreach (var item in this.Items)
            {
                if (item is ToolbarRendererLevel1Item item1Item)
                    item1Item.UpdateValue();
            }

            this.BGisDirty();
        }
    }
}
