/*
 * Delegate that runs an action on a given object.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public delegate void RunActionHandler(object obj);
}
