namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

/// <summary>
/// Localization groups of the toolbars; each value is its own name.
/// </summary>
public static class locSource
{
    public const string BottomToolbar = "BottomToolbar";
}
