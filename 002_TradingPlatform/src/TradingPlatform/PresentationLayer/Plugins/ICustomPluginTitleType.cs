namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// How a plugin's own title text joins the plugin's name in the window title.
    /// </summary>
    public enum ICustomPluginTitleType
    {
        Add,
        ReplacePluginName,
    }
}
