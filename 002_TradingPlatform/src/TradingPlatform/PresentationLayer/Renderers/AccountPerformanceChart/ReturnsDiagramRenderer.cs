/*
 * Draws the returns window as columns around the zero line. Points below the line on screen are
 * filled with the theme sell color and points above it with the buy color. It then draws a label
 * with the hovered bar's value from column LineNumber. The clip is reset in finally before the
 * label is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.AccountPerformanceChart
{
    /// <summary>
    /// Statistics item of chart
    /// </summary>
    sealed class ReturnsDiagramRenderer : EvnorixSeriesChartLineRenderer
    {

        public ReturnsDiagramRenderer(int lineNumber)
        {
            // LineNumber selects the series column this renderer reads; AccountPerformanceChart
            // creates it with 2.
            this.LineNumber = lineNumber;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            var ser = LegendSeries;
            if (ser == null || ser.Count == 0 || window.XScale == 0 || window.YScale == 0)
                return;

            Rectangle rectangle = window.ClientRectangle;
            gr.SetClip(rectangle);

            SolidBrush greenBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
            SolidBrush redBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
            try
            {
                PointF[] points = GetPoints(window);
                int zeroY = (int)Math.Round(window.PointsConverter.GetScreenY(0));
                // Same geometry as the drawdown columns: with XScale 4, each column is 3 px wide
                // and centered 2 px into its bar slot.
                int over = (int)Math.Round(window.XScale / 2);
                int diagramWidth = (int)Math.Round(window.XScale * 0.7);
                int halfDiagramWidth = (int)Math.Round(diagramWidth / 2.0);
                if (diagramWidth < 1)
                    diagramWidth = 1;

                if (halfDiagramWidth < 1)
                    halfDiagramWidth = 1;

                for (int i = 0; i < points.Length; i++)
                {
                    PointF pt = points[i];
                    // Unlike the drawdown renderer, this compares the unrounded Y, and a point
                    // exactly on the zero line draws nothing. Each rectangle spans from the zero
                    // line to the point, in either direction.
                    if (pt.Y > zeroY)
                        gr.FillRectangle(redBrush, pt.X + over - halfDiagramWidth, zeroY, diagramWidth, pt.Y - zeroY);
                    else if (pt.Y < zeroY) gr.FillRectangle(greenBrush, pt.X + over - halfDiagramWidth, pt.Y, diagramWidth, zeroY - pt.Y);
                }
            }
            finally
            {
                gr.ResetClip();
            }

            if (Series != null && this.Series.Count > 0)
            {
                string s = (Resources.Strings.Date_);
                ChartRendererDrawingAdvancedParams chartRendererDAP = advParams as ChartRendererDrawingAdvancedParams;
                // Without advanced params the label shows only its prefix. An index outside the
                // series adds the resource placeholder instead of a value.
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
                AccountPerformanceChart.DrawLabel(gr, s, new Point(rectangle.Left + 5, rectangle.Top + 10));
            }
        }
    }
}
