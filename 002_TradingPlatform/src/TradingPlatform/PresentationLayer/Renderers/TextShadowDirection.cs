/*
 * Text shadow direction: follows the theme, down, or up.
 */
namespace TradingPlatform.PresentationLayer.Renderers;

public enum TextShadowDirection
{
    Themed,
    Down,
    Up,
}
