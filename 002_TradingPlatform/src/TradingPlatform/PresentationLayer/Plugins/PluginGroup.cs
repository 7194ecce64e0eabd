/*
 * Groups that categorize plugins, each with a Description display text. The values run from 0 to
 * 6, and Hidden stands apart at 99.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum PluginGroup
    {
        [Description("Templates")]
        Templates = 0,

        [Description("Analytics")]
        Analytics = 1,

        [Description("Trading")]
        Trading = 2,

        [Description("Portfolio")]
        Portfolio = 3,

        [Description("Informational")]
        Informational = 4,

        [Description("Misc")]
        Misc = 5,

        [Description("Market")]
        Market = 6,

        [Description("Hidden")]
        Hidden = 99,
    }
}
