namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    using Mitano.C_M.AlgoLab.Presentation;
    /// <summary>
    /// Makes the model objects of algo conditions and tells which comparisons they support.
    /// </summary>
    public interface IExpressionModelFactory
    {
        IEnumerable<ExpressionOperandCondition> GetAvailableOperandConditions();

        IExpressionList CreateExpressionList();

        IBinaryExpression CreateBinaryExpression();

        IExpressionOperand GetCopy(IExpressionOperand operand);
    }
}
