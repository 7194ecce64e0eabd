/*
 * Wraps one expression operand as an ICustomizable with no settings: the getter returns a new
 * empty list and the setter discards its input.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace 걼;

internal class ExpressionOperandItem : ICustomizable
{
    private readonly IExpressionOperand operand;

    public IExpressionOperand ExpressonOperand => operand;

    public ExpressionOperandItem(IExpressionOperand expressionOperand) => operand = expressionOperand;

    public IList<SettingItem> Settings
    {
        get => new List<SettingItem>();
        set { }
    }
}
