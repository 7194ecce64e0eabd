/*
 * Step profile periods from minute to month, each with Description display text; Minute is the
 * zero default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.ComponentModel;

    public enum StepProfilePeriod
    {
        [Description("Minute")]
        Minute,
        [Description("Hour")]
        Hour,
        [Description("Day")]
        Day,
        [Description("Week")]
        Week,
        [Description("Month")]
        Month,
    }
}
