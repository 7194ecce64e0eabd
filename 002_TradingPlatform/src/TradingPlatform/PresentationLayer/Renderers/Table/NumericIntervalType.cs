/*
 * Interval bound kinds: closed, open on the right, open on the left, or open.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum NumericIntervalType
    {
        Closed,
        RightOpen, 
        LeftOpen, 
        Open
    }
}
