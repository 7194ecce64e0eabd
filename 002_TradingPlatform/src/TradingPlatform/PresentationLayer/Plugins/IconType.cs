/*
 * Names three icon kinds, with None as the zero default.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum IconType
    {
        None,
        Copy,
        Delete,
    }
}
