/*
 * Scalper group cancellation modes, all, first, or last, each with Description display text.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public enum ScalperGroupCancellationMode
    {
        [Description("Cancel all")]
        All,

        [Description("Cancel first")]
        First,

        [Description("Cancel last")]
        Last
    }
}
