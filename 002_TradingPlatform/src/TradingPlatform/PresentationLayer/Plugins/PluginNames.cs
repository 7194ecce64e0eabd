namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Names of the plugins that a panel can open from its menu.
    /// </summary>
    public static class PluginNames
    {
        public const string CHART = "CHART";
        public const string SINGLE_ORDER_ENTRY = "SINGLE_ORDER_ENTRY";
        public const string EMBEDDED_ORDER_ENTRY = "EMBEDDED_ORDER_ENTRY";
        public const string BROWSER_PANEL = "BROWSER_PANEL";
        public const string SYMBOL_INFO = "SYMBOL_INFO";
        public const string TIMES_SALES = "TIMES_SALES";
        public const string MARKET_DEPTH = "MARKET_DEPTH";
        public const string TPO_CHART = "TPO_CHART";
    }
}
