/*
 * How prices are adjusted on rollover: not at all, by the last price, or by a custom value, each
 * with display text.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum RolloverPriceAdjustment
    {
        [Description("None")]
        None,

        [Description("By last price")]
        ByLastPrice,

        [Description("By custom value")]
        ByCustomValue,
    }
}
