namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// A balance line of a series chart against its start balance (BaseValue): the area between
    /// the line and the base level is shaded in the buy colour where the balance is above it and
    /// in the sell colour where it is below, and the line is drawn over it in its legend colour.
    /// </summary>
    public class SeriesChartBalanceChangeRenderer : EvnorixSeriesChartLineRenderer
    {
        /// <summary>
        /// Opacity of the shading, so the grid stays visible through it.
        /// </summary>
        private const int ShadeAlpha = 60;

        public SeriesChartBalanceChangeRenderer(int lineNumber)
        {
            this.LineNumber = lineNumber;
        }

        /// <summary>
        /// The level gains and losses are measured from (the account's start balance).
        /// </summary>
        public double BaseValue { get; set; }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!this.Visible)
                return;

            IChartLegendSeries legend = this.LegendSeries;
            if (legend == null || legend.Count == 0 || window.XScale == 0 || window.YScale == 0)
                return;

            PointF[] points = this.GetPoints(window);
            if (points.Length == 0)
                return;

            Rectangle client = window.ClientRectangle;
            var previousClip = gr.Clip;
            var previousSmoothing = gr.SmoothingMode;
            try
            {
                gr.SetClip(client);
                gr.SmoothingMode = SmoothingMode.AntiAlias;

                if (points.Length > 1)
                {
                    float baseY = (float)window.PointsConverter.GetScreenY(this.BaseValue);
                    using var area = new GraphicsPath();
                    area.AddLine(points[0].X, baseY, points[0].X, points[0].Y);
                    area.AddLines(points);
                    area.AddLine(points[points.Length - 1].X, points[points.Length - 1].Y, points[points.Length - 1].X, baseY);
                    area.CloseFigure();

                    // Screen Y grows downwards: the part above the base line is the gain.
                    var theme = ThemeManager.Instance.CurrentTheme;
                    int baseTop = (int)System.Math.Max(client.Top, System.Math.Min(client.Bottom, System.Math.Ceiling(baseY)));
                    int baseBottom = (int)System.Math.Max(client.Top, System.Math.Min(client.Bottom, System.Math.Floor(baseY)));
                    this.FillPart(gr, area, Rectangle.FromLTRB(client.Left, client.Top, client.Right, baseTop), Color.FromArgb(ShadeAlpha, theme.BuyColor));
                    this.FillPart(gr, area, Rectangle.FromLTRB(client.Left, baseBottom, client.Right, client.Bottom), Color.FromArgb(ShadeAlpha, theme.SellColor));
                    gr.SetClip(client);
                }

                using var pen = new Pen(legend.GetColor(this.lineNumber));
                if (points.Length == 1)
                    gr.DrawLine(pen, points[0], points[0]);
                else
                    gr.DrawLines(pen, points);
            }
            finally
            {
                gr.SmoothingMode = previousSmoothing;
                gr.Clip = previousClip;
            }
        }

        private void FillPart(Graphics gr, GraphicsPath area, Rectangle part, Color color)
        {
            if (part.Width <= 0 || part.Height <= 0)
                return;

            gr.SetClip(part, CombineMode.Intersect);
            using (var brush = new SolidBrush(color))
                gr.FillPath(brush, area);
            gr.ResetClip();
        }
    }
}
