namespace TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Keys of the volume and liquidity analysis settings' texts; each value is the key itself.
/// </summary>
public static partial class Resources
{
    public const string LiquidityAnalysisContext = "LiquidityAnalysisContext";
    public const string ResetLastCumulatedTradeSizeDelay = "ResetLastCumulatedTradeSizeDelay";
    public const string ResetLastCumulatedTradeSizeDelayText = "ResetLastCumulatedTradeSizeDelayText";
    public const string ResetType = "ResetType";
    public const string ResetsByTime = "ResetsByTime";
    public const string SelectedValue = "SelectedValue";
    public const string Settings = "Settings";
    public const string VolumeAnalysisContext = "VolumeAnalysisContext";
}
