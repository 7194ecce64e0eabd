/*
 * Says whether an expression operand is Unary, the zero default, or Binary.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum ExpressionOperandType
    {
        Unary,
        Binary,
    }
}
