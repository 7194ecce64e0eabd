namespace TradingPlatform.PresentationLayer.Plugins.Properties
{
    /// <summary>
    /// String keys of the volume and liquidity analysis settings; each key's value is its own name.
    /// </summary>
    internal static class Resources
    {
        public const string General = nameof(General);
        public const string LiquidityAnalysisContext = nameof(LiquidityAnalysisContext);
        public const string ResetLastCumulatedTradeSizeDelay = nameof(ResetLastCumulatedTradeSizeDelay);
        public const string ResetLastCumulatedTradeSizeDelayText = nameof(ResetLastCumulatedTradeSizeDelayText);
        public const string ResetType = nameof(ResetType);
        public const string ResetsByTime = nameof(ResetsByTime);
        public const string SelectedValue = nameof(SelectedValue);
        public const string Settings = nameof(Settings);
        public const string VolumeAnalysisContext = nameof(VolumeAnalysisContext);
    }
}
