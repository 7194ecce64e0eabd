namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Unit used for chart margins.
    /// </summary>
    public enum ChartMarginMeasurement
    {
        /// <summary>
        /// In percents
        /// </summary>
        Percentage,

        /// <summary>
        /// In bars
        /// </summary>
        Bars
    }
}
