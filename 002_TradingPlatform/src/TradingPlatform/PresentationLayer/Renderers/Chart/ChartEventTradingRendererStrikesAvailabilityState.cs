namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Describe the strikes bars availability state
    /// </summary>
    public enum ChartEventTradingRendererStrikesAvailabilityState
    {
        /// <summary>
        /// Data is loading
        /// </summary>
        Loading,

        /// <summary>
        /// Data is available
        /// </summary>
        Available,

        /// <summary>
        /// Data is not available
        /// </summary>
        NotAvailable
    }
}
