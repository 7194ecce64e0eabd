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
        // leave the accent colours in place. The accent brush and pen the base has just made are
        // disposed before they are replaced.
        base.OnThemeChanged();
        fillBrush?.Dispose();
        borderPen?.Dispose();
        fillBrush = new SolidBrush(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.WarningColor);
        borderPen = new Pen(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.WarningColor);
    }
}
