/*
 * Draws one column of a chart series as a plain polyline in the legend's color for that column,
 * and supplies the value range used for auto scaling. LineNumber picks the column and keeps
 * SeriesLineIndex in step with it. FindMinMax defers to a ChartScaler when one is set and
 * otherwise scans every row. Draw clips to the window, gets screen points from the overridable
 * GetPoints and strokes them.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class EvnorixDiagramLineRenderer : ChartDockableRenderer
    {
        protected int lineNumber;
        public int LineNumber
        {
            get { return this.lineNumber; }
            set
            {
                this.lineNumber = value;
                // SeriesLineIndex follows every change, so both always hold the same column
                // number.
                this.SeriesLineIndex = value;
            }
        }

        public IChartLegendSeries LegendSeries
        {
            // This is a direct cast: a null Series gives null, while a series that is not an
            // IChartLegendSeries throws InvalidCastException.
            get { return (IChartLegendSeries)this.Series; }
        }

        public EvnorixDiagramLineRenderer()
        {
            ThemeChanged(true);
            this.LineNumber = 1;
        }

        public EvnorixDiagramLineRenderer(int line) : this()
        {
            this.LineNumber = line;
        }

        /// <summary>
        /// The renderer always takes part in auto scaling; assignments to this property are
        /// ignored.
        /// </summary>
        public override bool UseInAutoScale { get { return true; } set { } }

        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            if (ChartScaler != null)
                return ChartScaler.FindMinMax(out min, out max, window);

            // Starting at the extremes lets the first value set both bounds. An empty series
            // returns false with these extremes left as they are.
            min = double.MaxValue;
            max = double.MinValue;

            if (this.Series == null || this.Series.Count == 0 || this.Series.Length == 0)
                return false;

            int count = this.Series.Count;

            // Scans every row, not only the visible ones; e.g. values 3, -1 and 7 give min -1 and
            // max 7.
            for (int i = 0; i < count; i++)
            {
                double value = this.Series.GetValue(i, lineNumber);
                min = System.Math.Min(min, value);
                max = System.Math.Max(max, value);
            }

            return true;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!this.Visible)
            {
                return;
            }

            IChartLegendSeries ls = this.LegendSeries;
            if (ls == null || ls.Count == 0 || window.XScale == 0 || window.YScale == 0)
            {
                return;
            }

            Rectangle clientRectangle = window.ClientRectangle;
            gr.SetClip(clientRectangle);

            try
            {
                Pen pen = new Pen(ls.GetColor(this.lineNumber));
                PointF[] points = this.GetPoints(window);

                // No points draws nothing, and one point becomes a zero-length line, because
                // DrawLines needs at least two points.
                if (points.Length == 1)
                {
                    gr.DrawLine(pen, points[0], points[0]);
                }
                else if (points.Length > 1)
                {
                    gr.DrawLines(pen, points);
                }
            }
            finally
            {
                // The clip reset sits in finally, so a failure while drawing does not leave the
                // clip set on the Graphics.
                gr.ResetClip();
            }
        }
    }
}
