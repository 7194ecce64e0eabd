/*
 * Callback that receives the view controller whose value changed.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public delegate void ViewControllerValueChangedHandler(ViewController viewController);
}
