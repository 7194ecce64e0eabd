/*
 * Delta visual modes for the time histogram, Mirror or Standard, with Description display text.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.ComponentModel;

    public enum TimeHistogramRendererDeltaVisualMode
    {
        [Description("Mirror")]
        Mirror,
        [Description("Standard")]
        Standard
    }
}
