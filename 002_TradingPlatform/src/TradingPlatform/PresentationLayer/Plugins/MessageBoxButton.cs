/*
 * Button sets for a message box, numbered 0, 1, 3 and 4.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
    }
}
