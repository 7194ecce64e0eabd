namespace Mitano.C_M.AlgoLab.Presentation
{
    public enum ExpressionOperandSide
    {
    }
}
