namespace TradingPlatform.PresentationLayer.Plugins
{
    using Mitano.C_M.AlgoLab.Presentation;
    /// <summary>
    /// An expression that compares a left operand with a right one (or tests the left one alone).
    /// </summary>
    public interface IBinaryExpression : IExpression
    {
        IExpressionOperand LeftOperand { get; set; }

        ExpressionOperandCondition Condition { get; set; }

        IExpressionOperand RightOperand { get; set; }
    }
}
