namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

/// <summary>
/// Caption badge shown while keyboard trading is on; the caption sets its text.
/// </summary>
internal class KeyboardTradingModeItem : ToolBarRendererWarningBadgeItem
{
}
