namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// The system clipboard, as the native window gives it to the renderers.
    /// </summary>
    public interface IClipboardManager
    {
        void SetTextToClipboard(string text);
    }
}
