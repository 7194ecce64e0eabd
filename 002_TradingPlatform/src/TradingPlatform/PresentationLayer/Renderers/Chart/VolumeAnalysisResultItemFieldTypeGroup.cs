namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Group of data, represents changes in different part of market
    /// </summary>
    public enum VolumeAnalysisResultItemFieldTypeGroup
    {
        /// <summary>
        /// Default group when nothing has been set.
        /// </summary>
        Undefined,
        Volume,         //only volume changes
        Trade,          //only trade count changes
        Delta,          //delta changes
        /// <summary>
        /// Delta calculation choices: the symbol's own calculation, by candle and by profile.
        /// </summary>
        Calc,
        Candle,
        Profile,
    }
}
