using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Type of existing axis
    /// </summary>
    [Flags]
    public enum AxisTypes
    {
        /// <summary>
        /// Horizontal axis
        /// </summary>
        AxisX = 0x1,

        /// <summary>
        /// Vertical axis
        /// </summary>
        AxisY = 0x2,

        /// <summary>
        /// Vertical axis for overlays
        /// </summary>
        AxisOverlayY = 0x4,

        /// <summary>
        /// All available axis
        /// </summary>
        AllAxis = AxisX | AxisY | AxisOverlayY
    }
}
