/*
 * Draws a chart series as a line over a filled area that fades from the theme accent color toward
 * transparent. Draw checks the series and window, clips to the client area and gets screen points
 * from the inherited GetPoints. DrawInternal closes those points down to the window bottom, fills
 * the resulting polygon with a gradient sized to the visible data, and strokes the line on top.
 * DrawInternal takes the gradient colors from the brush that ThemeChanged last built, and both
 * constructors call ThemeChanged before any draw can happen.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class DiagramSolidRenderer : EvnorixSeriesChartLineRenderer
    {
        protected Color GradienColor0;
        protected Color GradienColor1;
        public LinearGradientBrush solidPriceColorBrush;
        public Pen barsLineColorPen;

        public DiagramSolidRenderer()
        {
            ThemeChanged(true);
            LineNumber = 1;
        }

        public DiagramSolidRenderer(int line) : this()
        {
            LineNumber = line;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible)
            {
                return;
            }

            IChartLegendSeries legendSeries = LegendSeries;
            if (legendSeries == null || legendSeries.Count == 0 || window.XScale == 0 ||
                window.YScale == 0)
            {
                return;
            }

            Rectangle clientRectangle = window.ClientRectangle;
            gr.SetClip(clientRectangle);

            var pen = new Pen(legendSeries.GetColor(LineNumber));
            var points = GetPoints(window);
           
            // A single point gets no area fill; it is drawn as a zero-length line in the series
            // color.
            if (points.Length == 1)
            {
                gr.DrawLine(pen, points[0], points[0]);
            }
            else
            {
                var oldMode = gr.SmoothingMode;
                gr.SmoothingMode = SmoothingMode.AntiAlias;
                // DrawInternal extends and then trims a list copy, so the points array itself is
                // left as it is.
                DrawInternal(gr, window, points.ToList(), pen);
                gr.SmoothingMode = oldMode;
            }

            gr.ResetClip();
        }

        private void DrawInternal(Graphics gr, ChartWindow window, List<PointF> points, Pen pen)
        {
            var bottom = window.ClientRectangle.Bottom;
            // Two points on the client bottom, first under the last point and then under the first
            // one, close the polygon; e.g. points (10,50) and (20,30) with bottom 200 add (20,200)
            // and (10,200).
            points.Add(new PointF(points[points.Count - 1].X, bottom));
            points.Add(new PointF(points[0].X, bottom));
            // The smallest screen Y is the highest point, so the gradient runs from the top of the
            // data (30 in the example) to the window bottom. Both ends share centerX, so the
            // gradient runs straight down.
            var minY = points.Min(p => p.Y);
            var centerX = window.ClientRectangle.Left + window.ClientRectangle.Width / 2;

            // The brush is rebuilt on every draw because its end points follow the data. Its two
            // colors are copied from the current brush, which ThemeChanged created.
            solidPriceColorBrush = new LinearGradientBrush(
                 new PointF(centerX, minY),
                 new PointF(centerX, bottom),
                 solidPriceColorBrush.LinearColors[0],
                 solidPriceColorBrush.LinearColors[1]);

            if (solidPriceColorBrush != null)
                gr.FillPolygon(solidPriceColorBrush, points.ToArray());

            // Removing the two bottom points leaves only the data points, so the stroked line does
            // not trace the polygon's bottom edge.
            points.RemoveAt(points.Count - 1);
            points.RemoveAt(points.Count - 1);

            if (points.Count == 1)
            {
                gr.DrawLine(pen, points[0], points[0]);
            }
            else
            {
                gr.DrawLines(pen, points.ToArray());
            }
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            barsLineColorPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor, 2);

            // The top of the gradient keeps alpha 127 of the accent color and the bottom keeps
            // alpha 25, so the fill fades toward the window bottom.
            GradienColor0 = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.AccentColor);
            GradienColor1 = Color.FromArgb(25, ThemeManager.Instance.CurrentTheme.AccentColor);

            // Later code reads only this brush's two colors; DrawInternal replaces its geometry on
            // each draw.
            solidPriceColorBrush = new LinearGradientBrush(new Point(0, 0), new Point(1, 1), GradienColor0, GradienColor1);
        }
    }
}
