/*
 * Custom column types: None at zero, a value column, or a button column.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using TradingPlatform.BusinessLayer;
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum CustomColumnType
    {
        None,
        Value,
        Button,
    }
}
