using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

/// <summary>
/// Same badge, but the fill and border take the theme warning colour; the text brush and font come
/// from the base.
/// </summary>
internal class ToolBarRendererWarningBadgeItem : ToolBarRendererBadgeItem
{
    public override void OnThemeChanged()
    {
        // Base call first, then the fill and border are overwritten; swapping the order would
        // leave the accent colours in place.
        base.OnThemeChanged();
        fillBrush = new SolidBrush(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.WarningColor);
        borderPen = new Pen(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.WarningColor);
    }
}
