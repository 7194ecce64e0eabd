/*
 * Draws an optional title inside the rectangle of a dockable chart area. The constructor applies
 * theme brushes and a default string format. Draw fills the background when DrawBackground is set,
 * measures the title and places it with GetPoint according to Alignment. When UseRotation is on
 * and the area is docked left or right, Draw also turns the text around that anchor point.
 * ThemeChanged replaces the text brush, background brush and font, and setting Docking rebuilds
 * the string format.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    using TradingPlatform.PresentationLayer.Plugins;

    public class DiagramTitleRenderer : ChartDockableRenderer
    {
        private string title;
        private ContentAlignment alignment;
        private StringFormat format;
        private Brush textBrush;
        private Brush backgroundBrush;
        private Font font;

        public string Title { get { return this.title; } set { this.title = value; } }

        public ContentAlignment Alignment { get { return this.alignment; } set { this.alignment = value; } }

        /// <summary>
        /// Every change of dock side also gets a fresh StringFormat through ApplyStyle.
        /// </summary>
        public override DockStyle Docking { get => base.Docking; set { base.Docking = value; this.ApplyStyle(); } }

        /// <summary>
        /// When true, Draw fills the whole renderer Rectangle with the theme's secondary back
        /// color, even when the title is empty.
        /// </summary>
        public bool DrawBackground = true;

        /// <summary>
        /// When true, titles docked Left or Right are drawn vertically; titles on any other dock
        /// side are never rotated.
        /// </summary>
        public bool UseRotation = true;

        public DiagramTitleRenderer()
        {
            ThemeChanged(true);
            this.ApplyStyle();
        }

        public DiagramTitleRenderer(string title) : this()
        {
            this.title = title;
        }

        /// <summary>
        /// Builds a default StringFormat, so Draw lays the text out from its anchor point with no
        /// extra alignment.
        /// </summary>
        private void ApplyStyle()
        {
            this.format = new StringFormat();
        }

        public override void ThemeChanged(bool applyToTable)
        {
            // The text color is fixed and ignores the theme; only the background brush reads the
            // current theme.
            this.textBrush = new SolidBrush(Color.FromArgb(84, 93, 100));
            this.backgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            this.font = Resources.Fonts.Regular9F;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!this.Visible)
            {
                return;
            }

            if (this.DrawBackground)
            {
                // The background is painted before the empty-title check, so an untitled renderer
                // still covers its area.
                gr.FillRectangle(this.backgroundBrush, this.Rectangle);
            }

            if (string.IsNullOrEmpty(this.title))
            {
                return;
            }

            // The measured size drives the alignment offsets in GetPoint. It is the unrotated
            // size, so for rotated titles the offsets still treat the width as horizontal.
            SizeF size = gr.MeasureString(this.title, this.font);
            PointF pt = this.GetPoint(size, window);
            float angle = 0;

            if (this.UseRotation)
            {
                switch (this.Docking)
                {
                    case DockStyle.Left:
                        // -90 degrees turns the text to read from bottom to top; the 90 degrees
                        // used for Right docking makes it read from top to bottom.
                        angle = -90;
                        break;
                    case DockStyle.Right:
                        angle = 90;
                        break;
                }
            }

            GraphicsState state = null;
            if (angle != 0)
            {
                // The transform is saved, moved to the anchor and then rotated, so the text turns
                // around the anchor and is drawn at the new origin. Restore later undoes both
                // steps, leaving the Graphics transform as it was before.
                state = gr.Save();
                gr.TranslateTransform(pt.X, pt.Y);
                gr.RotateTransform(angle);
                pt = Point.Empty;
            }

            gr.DrawString(this.title, this.font, this.textBrush, pt, this.format);

            if (state != null)
            {
                gr.Restore(state);
            }
        }

        /// <summary>
        /// Returns the top-left point for DrawString for each of the nine ContentAlignment values;
        /// e.g. TopCenter with Rectangle X 10, Width 100 and a title 40 wide gives X = 10 + (100 -
        /// 40) / 2 = 40. Only TopRight also subtracts window.PaddingRight. Any other value falls
        /// back to the top-left corner.
        /// </summary>
        private PointF GetPoint(SizeF size, ChartWindow window)
        {
            if (alignment == ContentAlignment.TopLeft)
                return new PointF(this.Rectangle.X, this.Rectangle.Y);

            if (alignment == ContentAlignment.TopCenter)
                return new PointF(this.Rectangle.X + (this.Rectangle.Width - size.Width) / 2, this.Rectangle.Y);

            if (alignment == ContentAlignment.TopRight)
                return new PointF(this.Rectangle.X + this.Rectangle.Width - window.PaddingRight - size.Width, this.Rectangle.Y);

            if (alignment == ContentAlignment.MiddleLeft)
                return new PointF(this.Rectangle.X, this.Rectangle.Y + (this.Rectangle.Height - size.Height) / 2);

            if (alignment == ContentAlignment.MiddleCenter)
                return new PointF(this.Rectangle.X + (this.Rectangle.Width - size.Width) / 2, this.Rectangle.Y + (this.Rectangle.Height - size.Height) / 2);

            if (alignment == ContentAlignment.MiddleRight)
                return new PointF(this.Rectangle.X + this.Rectangle.Width - size.Width, this.Rectangle.Y + (this.Rectangle.Height - size.Height) / 2);

            if (alignment == ContentAlignment.BottomLeft)
                return new PointF(this.Rectangle.X, this.Rectangle.Y + this.Rectangle.Height - size.Height);

            if (alignment == ContentAlignment.BottomCenter)
                return new PointF(this.Rectangle.X + (this.Rectangle.Width - size.Width) / 2, this.Rectangle.Y + this.Rectangle.Height - size.Height);

            if (alignment == ContentAlignment.BottomRight)
                return new PointF(this.Rectangle.X + this.Rectangle.Width - size.Width, this.Rectangle.Y + this.Rectangle.Height - size.Height);

            return new PointF(this.Rectangle.X, this.Rectangle.Y);
        }
    }
}
