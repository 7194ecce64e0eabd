/*
 * Outcomes for a repeated click: repopulate or close.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum SingletonRepeatedClick
    {
        Repopulate,
        Close,
    }
}
