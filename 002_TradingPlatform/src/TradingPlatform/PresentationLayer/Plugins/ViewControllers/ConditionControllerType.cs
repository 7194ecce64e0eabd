/*
 * Condition kinds for a condition controller: IF or OR.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public enum ConditionControllerType
    {
        IF,
        OR
    }
}
