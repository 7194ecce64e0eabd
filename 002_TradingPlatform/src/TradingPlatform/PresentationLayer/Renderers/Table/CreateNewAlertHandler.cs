/*
 * Delegate that creates and returns a new AlertBase.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public delegate AlertBase CreateNewAlertHandler();
}
