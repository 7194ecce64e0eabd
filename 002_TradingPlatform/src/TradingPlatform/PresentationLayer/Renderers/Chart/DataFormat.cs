/*
 * Data formats None and Percent, each with Description display text.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.ComponentModel;

    public enum DataFormat
    {
        [Description("None")]
        None,
        [Description("Percent")]
        Percent,
    }
}
