/*
 * Callback that links a parent view controller with a dependent one.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public delegate void ViewControllerDependencyDelegate(ViewController parentController, ViewController dependentController);
}
