/*
 * Message box outcomes; Yes and No use the values 6 and 7, not 3 and 4.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }
}
