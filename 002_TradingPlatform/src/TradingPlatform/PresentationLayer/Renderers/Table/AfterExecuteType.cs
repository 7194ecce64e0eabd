/*
 * Steps after an alert executes: stop, restart, remove, or run another alert.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using TradingPlatform.BusinessLayer;

    public enum AfterExecuteType
    {
        Stop,
        Restart,
        Remove,
        RunAnotherAlert
    }
}
