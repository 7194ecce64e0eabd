namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// The title kinds that Plugin tests for.
    /// </summary>
    public static class CustomPluginTitleType
    {
        public const ICustomPluginTitleType ReplacePluginName = ICustomPluginTitleType.ReplacePluginName;
        public const ICustomPluginTitleUpdateType WithSimpleFormatting = ICustomPluginTitleUpdateType.WithSimpleFormatting;
    }
}
