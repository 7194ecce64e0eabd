/*
 * Sticking rules for windows: None, AllowSticking or AllowOnlyStickTo.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum StickyWindowBehavior
    {
        None,
        AllowSticking,
        AllowOnlyStickTo,
    }
}
