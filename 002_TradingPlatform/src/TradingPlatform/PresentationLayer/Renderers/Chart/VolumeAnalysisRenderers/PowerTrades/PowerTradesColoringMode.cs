/*
 * Power trades coloring modes, default, by delta, or by filtered volume, each with Description
 * display text.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades
{
    using System.ComponentModel;

    public enum PowerTradesColoringMode
    {
        [Description("Default")]
        Default,
        [Description("By delta")]
        ByDelta,
        [Description("By filtered volume")]
        ByFilteredVolume
    }
}
