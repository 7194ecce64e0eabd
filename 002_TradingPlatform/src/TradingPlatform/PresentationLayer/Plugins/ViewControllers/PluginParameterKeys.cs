namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Holds parameter keys for an indicator lookup callback and a native context menu; each value
    /// equals its name.
    /// </summary>
    public static class PluginParameterKeys
    {
        public const string IndicatorLookupCallback = "IndicatorLookupCallback";
        public const string NativeContextmenu = "NativeContextmenu";
    }
}
