namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;

    /// <summary>
    /// Chart of one numeric series (bars by index, not by time), the base of the account
    /// performance chart.
    /// </summary>
    public class SeriesChart
    {
        /// <summary>
        /// After a zoom changed the window's bar count from imBefore to imAfter, scrolls the chart
        /// so that the bar at anchorIndex stays where it was on screen: its distance from the right
        /// edge (i1) scales with the bar count. E.g. i1 200, im 50, anchor 175 (the middle) and a
        /// new im of 100 give i1 = 175 + 25 * 2 = 225. Charts refuse an i1 they have no bars for.
        /// </summary>
        public static void HandleFixedBarZooming(IScrollableChart chart, double anchorIndex, int i1Before, double imBefore, double imAfter)
        {
            if (chart?.MainWindow == null || imBefore <= 0 || double.IsNaN(anchorIndex))
                return;

            double fromRight = (i1Before - anchorIndex) / imBefore;
            double newI1 = Math.Round(anchorIndex + fromRight * imAfter);
            chart.CheckAndSeti1(newI1);
        }
    }
}
