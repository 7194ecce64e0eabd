/*
 * Callback that receives the result chosen in a message box.
 */
namespace TradingPlatform.PresentationLayer.Plugins;

public delegate void MessageBoxCallback(MessageBoxResult messageBoxResult);
