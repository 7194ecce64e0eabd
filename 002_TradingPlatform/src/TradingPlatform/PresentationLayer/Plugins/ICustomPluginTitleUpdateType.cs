namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// When a plugin's own title text is read again: on a timer, or when the title is formatted.
    /// </summary>
    public enum ICustomPluginTitleUpdateType
    {
        ByTimer,
        WithSimpleFormatting,
    }
}
