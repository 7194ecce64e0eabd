/*
 * Two icon kinds for a message box: question or information.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum MessageBoxIconType
    {
        Question,
        Info,
    }
}
