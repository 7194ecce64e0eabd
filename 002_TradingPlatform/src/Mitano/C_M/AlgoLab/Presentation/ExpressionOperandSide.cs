namespace Mitano.C_M.AlgoLab.Presentation
{
    /// <summary>
    /// On which side of a comparison an operand may stand.
    /// </summary>
    public enum ExpressionOperandSide
    {
        Both,
        Left,
        Right,
    }
}
