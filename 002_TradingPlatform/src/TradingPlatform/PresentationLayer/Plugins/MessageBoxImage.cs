/*
 * Message box images in which several names share one value, so Hand, Stop and Error are equal.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum MessageBoxImage
    {
        None = 0,
        Hand = 16,
        Stop = 16,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Asterisk = 64,
        Information = 64,
    }
}
