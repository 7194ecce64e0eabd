/*
 * Limits the line renderer to the bars currently in the window. FindMinMax scans only the visible
 * rows, and GetPoints returns screen points for those rows plus one bar beyond each side, so the
 * line can continue past the window edges.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class EvnorixSeriesChartLineRenderer : EvnorixDiagramLineRenderer
    {
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            if(ChartScaler != null)
                return ChartScaler.FindMinMax(out min, out max, window);

            min = double.MaxValue;
            max = double.MinValue;

            if (this.Series == null || this.Series.Count == 0 || this.Series.Length == 0)
                return false;

            // Scans rows i1 - im through i1 and skips indices outside the series; e.g. i1 100 and
            // im 30 scan rows 70 to 100.
            for (int i = window.i1 - (int)window.im; i <= window.i1; i++)
            {
                if (i >= 0 && i < this.Series.Count)
                {
                    double value = this.Series.GetValue(i, lineNumber);
                    min = System.Math.Min(min, value);
                    max = System.Math.Max(max, value);
                }
            }

            return true;
        }

        protected override PointF[] GetPoints(ChartWindow window)
        {
            if (this.Series == null)
                return new PointF[0];

            List<PointF> pts = new List<PointF>();

            // With i1 100 and im 30, abar is 70 and b runs from -1 to 31, giving rows 69 to 101.
            // When abar is 0 or less the loop starts at 0, and rows outside the series are
            // skipped.
            int tbar = (int)window.im;
            int abar = window.i1 - tbar;
            tbar++;
            int start = (abar > 0 ? -1 : 0);
            for (int b = start; b <= tbar; b++)
            {
                if (abar + b >= 0 && abar + b < this.Series.Count)
                {
                    pts.Add(GetPoint(abar + b, window));
                }
            }

            return pts.ToArray();
        }
    }
}
