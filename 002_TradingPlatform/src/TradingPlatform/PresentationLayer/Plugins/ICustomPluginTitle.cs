namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Text that a plugin adds to (or puts in place of) its name in its window title.
    /// </summary>
    public interface ICustomPluginTitle
    {
        string Text { get; }

        ICustomPluginTitleType Type { get; }

        ICustomPluginTitleUpdateType UpdateType { get; }
    }
}
