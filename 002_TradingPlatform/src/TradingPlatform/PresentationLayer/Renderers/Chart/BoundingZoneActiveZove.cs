using System;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A clickable area of a renderer: its box, whether the mouse is over it, and what a click does.
    /// </summary>
    public class BoundingZoneActiveZove
    {
        public Rectangle Box;

        public bool Hovered { get; set; }

        public Action BoundingClick { get; set; }
    }
}
