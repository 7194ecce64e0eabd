/*
 * Callback that receives the id of the element that raised an event, along with its arguments.
 */
namespace TradingPlatform.PresentationLayer.Plugins;

public delegate void JavaScriptHandler(string elementId, object args);
