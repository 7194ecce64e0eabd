namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

/// <summary>
/// Caption badge shown while the current symbol's data come from Rithmic.
/// </summary>
internal class RithmicDataModeItem : ToolBarRendererBadgeItem
{
    public RithmicDataModeItem()
    {
        Text = "RITHMIC";
    }
}
