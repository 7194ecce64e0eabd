namespace Mitano.C_M.AlgoLab.Presentation
{
    using TradingPlatform.PresentationLayer.Plugins;
    /// <summary>
    /// Edits one expression list: makes new expressions, wraps existing ones for editing, and puts
    /// them in or takes them out of the list.
    /// </summary>
    public interface IExpressionListBuilder
    {
        IExpressionList ExpressionList { get; }

        IEditableExpressionBuilder CreateNewExpression();

        IEditableExpressionBuilder GetEditableExpressionBuilder(IExpression expression);

        void SetExpression(IEditableExpressionBuilder expression);

        void RemoveExpression(IEditableExpressionBuilder expression);
    }
}
