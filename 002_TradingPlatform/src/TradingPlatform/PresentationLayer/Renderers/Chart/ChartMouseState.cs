namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Contain the current chart's mouse state.
    /// </summary>
    public enum ChartMouseState
    {
        /// <summary>
        /// Chart mouse state, moving or idle.
        /// </summary>
        None,

        Moving,
    }
}
