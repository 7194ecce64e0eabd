namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

/// <summary>
/// Caption badge shown while the current symbol's data come from dxFeed.
/// </summary>
internal class DxFeedDataModeItem : ToolBarRendererBadgeItem
{
    public DxFeedDataModeItem()
    {
        Text = "DXFEED";
    }
}
