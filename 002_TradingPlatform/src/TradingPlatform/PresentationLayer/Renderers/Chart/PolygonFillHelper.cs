using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Fills tool areas clipped to the chart window, so an area that reaches far off screen does
    /// not paint over the scales.
    /// </summary>
    public static class PolygonFillHelper
    {
        public static void Fill(Graphics gr, Brush brush, Point[] points, Rectangle clip)
        {
            if (gr == null || brush == null || points == null || points.Length < 3)
                return;
            var state = gr.Save();
            try
            {
                gr.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Intersect);
                gr.FillPolygon(brush, points);
            }
            finally
            {
                gr.Restore(state);
            }
        }
    }
}
