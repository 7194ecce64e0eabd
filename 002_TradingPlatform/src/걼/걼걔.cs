using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace 걼
{
    /// <summary>
    /// Places a chart's info window from the mouse: it follows the cursor (CursorMagnet) or is
    /// dragged by it (ChartInfoCustom), and reports how the window is docked afterwards.
    /// </summary>
    internal interface 걼걔
    {
        /// <summary>
        /// Cursor position of the last mouse move handled.
        /// </summary>
        Point LastMouseMove { get; set; }

        /// <summary>
        /// Current cursor position.
        /// </summary>
        Point CurrentMousePosition { get; set; }

        bool IsMouseIn { get; set; }

        bool IsMouseLeaveChart { get; set; }

        /// <summary>
        /// Moves the window's bounds for the current mouse position and returns the docking
        /// it ends up with.
        /// </summary>
        InfoWindowDockingType UpdateLocation(ref Rectangle bounds, InfoWindowDockingType dockingType, Rectangle dockedBounds, Rectangle windowBounds);
    }
}
