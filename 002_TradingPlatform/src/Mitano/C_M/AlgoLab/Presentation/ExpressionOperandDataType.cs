/*
 * The kind of value an expression operand holds: text, number or date-time.
 */
namespace Mitano.C_M.AlgoLab.Presentation
{
    public enum ExpressionOperandDataType
    {
        String,
        Number,
        DateTime,
    }
}
