namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    using Mitano.C_M.AlgoLab.Presentation;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A value that an expression reads (a price, an indicator, a number typed in), with its own
    /// settings.
    /// </summary>
    public interface IExpressionOperand
    {
        string Title { get; }

        ExpressionOperandDataType DataType { get; }

        ExpressionOperandType OperandType { get; }

        ExpressionOperandSide OperandSide { get; }

        IList<SettingItem> Settings { get; set; }
    }
}
