/*
 * Callback that receives the native menu item it is invoked for.
 */
namespace TradingPlatform.PresentationLayer.Plugins;

public delegate void NativeMenuItemHandler(NativeMenuItem item);
