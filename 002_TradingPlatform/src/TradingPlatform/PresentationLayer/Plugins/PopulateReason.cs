/*
 * Reason a populate happens: the connection state changed, or it is unknown.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum PopulateReason
    {
        ConnectionStateChanged,
        Unknown,
    }
}
