/*
 * Four billet positions, fixed or floating on the left or right, each with Description display
 * text; FixedLeft is zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.ComponentModel;

    public enum DrawingBilletPosition
    {
        [Description("Fixed left")]
        FixedLeft,

        [Description("Fixed right")]
        FixedRight,

        [Description("Floating left")]
        FloatingLeft,

        [Description("Floating right")]
        FloatingRight
    }
}
