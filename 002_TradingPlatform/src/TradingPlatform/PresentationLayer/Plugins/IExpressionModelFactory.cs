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

        /// <summary>
        /// The operand's main settings: those shown beside it in the expression's row (the rest are
        /// edited apart).
        /// </summary>
        IList<TradingPlatform.BusinessLayer.SettingItem> GetMainSettings(IExpressionOperand operand);
    }
}
