/*
 * Contract for copying a screenshot of a native window to the clipboard.
 */
namespace TradingPlatform.PresentationLayer.Plugins;

public interface IMakeScreenshot
{
    void SaveScreentshotToClipboard(INativeWindow window);
}
