namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Holds keys for the indicator lookup and native context menu views; each value equals its
    /// name.
    /// </summary>
    public static class PluginKeys
    {
        public const string IndicatorLookupView = "IndicatorLookupView";
        public const string NativeContextMenuView = "NativeContextMenuView";
    }
}
