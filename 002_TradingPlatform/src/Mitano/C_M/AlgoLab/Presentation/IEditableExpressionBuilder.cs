namespace Mitano.C_M.AlgoLab.Presentation
{
    using System;
    using TradingPlatform.PresentationLayer.Plugins;
    /// <summary>
    /// An expression being edited: its settings (ICustomizable) fill the expression's page, and it
    /// tells when it is applied, changed or asked to be removed.
    /// </summary>
    public interface IEditableExpressionBuilder : TradingPlatform.BusinessLayer.ICustomizable
    {
        IExpression Expression { get; }

        event Action Applied;

        event Action<IEditableExpressionBuilder> Changed;

        event Action<IEditableExpressionBuilder> Removed;
    }
}
