/*
 * Whether a label sits outside or inside its bar.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    public enum LabelToBarPosition
    {
        Outside,
        Inside,
    }
}
