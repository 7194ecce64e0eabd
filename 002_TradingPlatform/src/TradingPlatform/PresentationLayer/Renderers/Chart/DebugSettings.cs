namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Diagnostic switch of the chart's drawings: at a negative level the curve drawings
    /// (circle, Fibonacci spiral) skip their own painting and only their points are shown.
    /// </summary>
    public static class DebugSettings
    {
        /// <summary>
        /// 0 draws normally; a negative level turns the curve painting off.
        /// </summary>
        public static int Level { get; set; }
    }
}
