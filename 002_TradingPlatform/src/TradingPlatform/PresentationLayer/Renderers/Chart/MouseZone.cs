using System;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A button area of the quick order entry: its bounds, its hover state and its action.
    /// </summary>
    public class MouseZone
    {
        public Rectangle Bounds;

        public bool IsHover { get; set; }

        public Action Action { get; set; }
    }
}
