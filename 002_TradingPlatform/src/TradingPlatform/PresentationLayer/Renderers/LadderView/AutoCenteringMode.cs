/*
 * Ladder centering modes: none, automatic, or keep in view.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{

    public enum AutoCenteringMode
    {
        NoCentering,
        AutoCentering,
        KeepInView
    }
}
