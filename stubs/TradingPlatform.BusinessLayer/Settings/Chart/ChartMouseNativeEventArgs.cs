// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// A mouse event on a chart: the native event with the chart and the window under the mouse.
    /// A handler that used it sets Handled, asks for a redraw with NeedRedraw, and for the mouse to
    /// stay with the chart while a button is down with NeedMouseCapture.
    /// </summary>
    public class ChartMouseNativeEventArgs : NativeMouseEventArgs
    {
        public ChartMouseNativeEventArgs(IChart chart, IChartWindow window, NativeMouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            this.Chart = chart;
            this.Window = window;
        }

        public IChart Chart { get; }

        public IChartWindow Window { get; }

        public bool Handled { get; set; }

        public bool NeedRedraw { get; set; }

        public bool NeedMouseCapture { get; set; }
    }
}
