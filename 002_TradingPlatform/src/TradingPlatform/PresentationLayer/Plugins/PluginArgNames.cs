namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Keys of the arguments that plugins pass in PluginParameters.
    /// </summary>
    public static class PluginArgNames
    {
        public const string plugin = "plugin";
        public const string group = "group";
        public const string sender = "sender";
        public const string position = "position";
    }
}
