namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Describe the possible orientation of ScaleBase
    /// </summary>
    public enum ChartBaseScaleRendererOrientation
    {
        /// <summary>
        /// Horisontal scale
        /// </summary>
        Horizontal,

        /// <summary>
        /// Vertical scale
        /// </summary>
        Vertical,
    }
}
