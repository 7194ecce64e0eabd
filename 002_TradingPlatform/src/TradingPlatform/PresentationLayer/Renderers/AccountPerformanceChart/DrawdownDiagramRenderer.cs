/*
 * Draws the drawdown window. It draws dashed lines at the average and maximal drawdown, which
 * AccountPerformanceChart sets through its properties. Then it draws a column for each bar that
 * lies below the zero line on screen, and last a label with the hovered bar's drawdown. The
 * try/finally resets the clip to the client rectangle even if drawing throws, and the label is
 * drawn after the reset.
 */
using System;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.AccountPerformanceChart
{
    /// <summary>
    /// Renders column diagram and max drawdown line on arbitrary window.
    /// </summary>
    sealed class DrawdownDiagramRenderer : EvnorixDiagramLineRenderer
    {
        private double maximalDrawdown;
        private double averageDrawdown;

        public double MaximalDrawdown { get { return maximalDrawdown; } set { maximalDrawdown = value; } }
        public double AverageDrawdown { get { return averageDrawdown; } set { averageDrawdown = value; } }
        // constructors
        public DrawdownDiagramRenderer(int lineNumber)
          : base(lineNumber)
        {
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            var ser = LegendSeries;
            // Returns before the clip is set when there is no data or either scale is zero, so
            // there is nothing to reset.
            if (ser == null || ser.Count == 0 || window.XScale == 0 || window.YScale == 0)
                return;

            Rectangle clientRectangle = window.ClientRectangle;
            gr.SetClip(clientRectangle);
            SolidBrush solidBrushSell = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);

            // The average line uses the theme accent color and the maximal line uses the sell
            // color; both are dashed.
            var buyColor = ThemeManager.Instance.CurrentTheme.AccentColor;
            var sellColor = ThemeManager.Instance.CurrentTheme.SellColor;

            var pen = Utils.ProcessPen(new Pen(buyColor), TradingPlatform.BusinessLayer.LineStyle.Dash);
            var pen1 = Utils.ProcessPen(new Pen(sellColor), TradingPlatform.BusinessLayer.LineStyle.Dash);

            try
            {
                // get points
                PointF[] points = GetPoints(window);
                // calculate y
                int zeroY = (int)Math.Round(window.PointsConverter.GetScreenY(0));
                // average drawdown line
                int yBarAdvg = (int)Math.Round(window.PointsConverter.GetScreenY(averageDrawdown));
                gr.DrawLine(pen, clientRectangle.Left, yBarAdvg, clientRectangle.Right, yBarAdvg);
                // maximum drawdown line
                int yBarMax = (int)Math.Round(window.PointsConverter.GetScreenY(maximalDrawdown));
                gr.DrawLine(pen1, clientRectangle.Left, yBarMax, clientRectangle.Right, yBarMax);

                // over radius
                int over = (int)Math.Round(window.XScale / 2);
                // width
                int diagramWidth = (int)Math.Round(window.XScale * 0.7);
                // half columns width
                int halfDiagramWidth = (int)Math.Round(diagramWidth / 2.0);
                if (diagramWidth < 1)
                    diagramWidth = 1;
                if (halfDiagramWidth < 1)
                    halfDiagramWidth = 1;

                // draw
                for (int i = 0; i < points.Length; i++)
                {
                    PointF pt = points[i];
                    // Only points whose Y, truncated to whole pixels, is below the zero line on
                    // screen get a column, drawn from the zero line down to the point. Points on
                    // or above the line draw nothing.
                    if ((int)pt.Y > zeroY)
                        gr.FillRectangle(solidBrushSell, pt.X + over - halfDiagramWidth, zeroY, diagramWidth, pt.Y - zeroY);
                }
            }
            finally
            {
                gr.ResetClip();
            }

            if (Series != null && this.Series.Count > 0)
            {
                string s = (Resources.Strings.Drawdown_);
                ChartRendererDrawingAdvancedParams chartRendererDAP = advParams as ChartRendererDrawingAdvancedParams;
                // The hovered value is added only when the advanced params carry a cursor
                // position; otherwise the label shows just its prefix. The value comes from column
                // LineNumber, formatted with the rate resource format.
                if (chartRendererDAP != null)
                {
                    int idxOver = (int)window.PointsConverter.GetBarIndexByScreenX(chartRendererDAP.CursorPosition.X);
                    if (idxOver >= 0 && idxOver < Series.Count)
                    {
                        s = s + Resources.Strings.Colon_ + ser.GetValue(idxOver, this.LineNumber).ToString(Resources.Strings.NumRate0_0);
                    }
                    else
                    {
                        s += Resources.Strings.Empty_empty_empty2;
                    }
                }
                AccountPerformanceChart.DrawLabel(gr, s, new Point(clientRectangle.Left + 5, clientRectangle.Top + 10));
            }
        }
    }
}
