/*
 * Power trades view modes, with None last, each with Description display text; Full is the zero
 * default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades
{
    using System.ComponentModel;

    public enum PowerTradesViewMode
    {
        [Description("Full")]
        Full,
        [Description("Table result")]
        TableResult,
        [Description("Market depth")]
        MarketDepth,
        [Description("None")]
        None
    }
}
