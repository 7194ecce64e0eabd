/*
 * Flags that select rectangle corners; the bits 1, 2, 4 and 8 combine, and All equals 15.
 */
using System;

namespace TradingPlatform.PresentationLayer.Renderers
{
    [Flags]
    public enum RectangleEdgeFilter
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 4,
        BottomRight = 8,
        All = TopLeft | TopRight | BottomLeft | BottomRight,
    }
}
