/*
 * Offset display units: ticks, fractional ticks for forex, or points.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum OffsetModeView
    {
        Ticks,
        TicksFractionalForForex,
        Points
    }
}
