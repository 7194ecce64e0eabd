using System;
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// An area of an event-trading item on the chart, with the action a click on it runs and the
    /// areas inside it.
    /// </summary>
    public class ChartEventTradingRendererRectangleZone
    {
        public Rectangle Rectangle;

        public ChartEventTradingRendererRectangleZoneType Type { get; set; }

        /// <summary>
        /// Side of the zone: 0 the call, 1 the put.
        /// </summary>
        public int Symbol { get; set; }

        public Action ClickAction { get; set; }

        public List<ChartEventTradingRendererRectangleZone> SubZones { get; } = new List<ChartEventTradingRendererRectangleZone>();
    }
}
