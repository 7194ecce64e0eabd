/*
 * Event handler that receives the view controller and standard event arguments.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public delegate void ViewControllerEventHandler(ViewController viewController, EventArgs e);
}
