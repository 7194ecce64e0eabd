namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Whether a plugin's window is kept when it closes, to be shown again.
    /// </summary>
    public enum CachingBehavior
    {
        None,
        Cache,
    }
}
