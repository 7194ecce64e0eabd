/*
 * Side for a chart label, or None, which is the default zero value.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    public enum LabelPosition
    {
        None,
		Right,
		Left,
    }
}
