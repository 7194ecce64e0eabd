namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// How a context menu is shown: the platform's menu strip (the default), the native menu, or a text menu.
    /// </summary>
    public enum ContextMenuType
    {
        ContextMenuStrip,
        NativeContextMenu,
        Text
    }
}
