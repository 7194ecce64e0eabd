/*
 * A separator line one pixel thick whose orientation follows the parent toolbar. On a horizontal
 * toolbar it is a vertical line at the given x; on a vertical toolbar it is a horizontal line at
 * the given y. StartCoord sets where the line starts on the other axis, and Size sets its length.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererSeparatorItem : ToolBarRendererBaseItem
    {
        private Brush separatorBrush;
        public Brush SeparatorBrush
        {
            get
            {
                return separatorBrush;
            }
            set
            {
                separatorBrush = value;
            }
        }
        private int size;
        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        private int startCoord;
        public int StartCoord
        {
            get
            {
                return startCoord;
            }
            set
            {
                startCoord = value;
            }
        }
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            gr.FillRectangle(SeparatorBrush, ClientRectangle);
        }
        public ToolBarRendererSeparatorItem()
        {
            // Calling OnThemeChanged here creates the brush before the first Draw.
            OnThemeChanged();
        }
        public override void CalcClientRectangle(int x, int y, Graphics gr)
        {
            // The base layout runs first, and every rectangle field is then overwritten below.
            base.CalcClientRectangle(x, y, gr);
            // parentToolbar is dereferenced directly, so the item must be attached to a toolbar
            // before layout.
            if (parentToolbar.PlacingType == ToolBarRendererPlacingType.Horizontal)
            {
                ClientRectangle.X = x;
                ClientRectangle.Y = StartCoord;
                ClientRectangle.Width = 1;
                // Example: x=120, StartCoord 4 and Size 16 give the rectangle (120, 4, 1, 16).
                ClientRectangle.Height = Size;
            }
            else
            {
                ClientRectangle.X = StartCoord;
                ClientRectangle.Y = y;
                ClientRectangle.Height = 1;
                ClientRectangle.Width = Size;
            }
        }
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // The brush is rebuilt from the theme's border color on each theme change.
            SeparatorBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBorderColor);
        }
    }
}
