/*
 * How two expression operands are compared: ordering, equality, containment, or crossing in either
 * direction or one given direction.
 */
namespace Mitano.C_M.AlgoLab.Presentation
{
    public enum ExpressionOperandCondition
    {
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Equal,
        NotEqual,
        Contains,
        NotContains,
        Cross,
        CrossAbove,
        CrossBelow,
    }
}
