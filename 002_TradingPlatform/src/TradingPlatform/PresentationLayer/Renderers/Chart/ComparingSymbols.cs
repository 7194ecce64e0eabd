/*
 * Eight comparison operators: six ordering and equality tests, then Contains and NotContains.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ComparingSymbols
    {
        Less,
        LessOrEqual,
        More,
        MoreOrEqual,
        Equal,
        NotEqual,
        Contains,
        NotContains,
    }
}
