namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

/// <summary>
/// Caption badge that tells the trading of the current connection is simulated; the plugin sets its
/// text (the kind of simulation) and shows or hides it. Drawn in the warning colours.
/// </summary>
internal class SimulatedTradingModeItem : ToolBarRendererWarningBadgeItem
{
}
