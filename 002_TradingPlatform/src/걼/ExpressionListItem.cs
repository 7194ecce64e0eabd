/*
 * Wraps one expression list and builds binary expression items for it. CreateItem fills a new
 * expression with default operands and a condition but does not add it; Add and Remove change the
 * list's Expressions separately.
 */
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;

namespace 걼;

internal class ExpressionListItem
{
    private readonly IExpressionList expressionList;
    private readonly Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory expressionHelper;

    public IExpressionList ExpressionList => expressionList;

    public Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory ExpressionHelper => expressionHelper;

    public ExpressionListItem(Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory helper)
    {
        expressionHelper = helper;
        expressionList = ExpressionHelper.ExpressionFactory.CreateExpressionList();
    }

    /// <summary>
    /// The chained constructor first creates a fresh list from the factory, and that list is then
    /// replaced by the one passed in.
    /// </summary>
    public ExpressionListItem(IExpressionList list, Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory helper) : this(helper) => expressionList = list;

    internal BinaryExpressionItem CreateItem(IExpression expression) => new BinaryExpressionItem(expression, ExpressionHelper);

    /// <summary>
    /// Uses the first available operand when the left side is missing, which throws if none exist.
    /// An unsupported condition falls back to the first one, or to the default value when none
    /// exist. Only a binary left operand gets a right operand.
    /// </summary>
    internal BinaryExpressionItem CreateItem()
    {
        var binaryExpression = ExpressionHelper.ExpressionFactory.CreateBinaryExpression();

        if (binaryExpression.LeftOperand == null)
            binaryExpression.LeftOperand = ExpressionHelper.ExpressionFactory.GetCopy(ExpressionHelper.AvailableOperands.First());

        var conditions = ExpressionHelper.GetOperandConditions(binaryExpression.LeftOperand.DataType);
        if (!conditions.Contains(binaryExpression.Condition))
            binaryExpression.Condition = conditions.FirstOrDefault();

        if (binaryExpression.RightOperand == null && (binaryExpression.LeftOperand.OperandType == ExpressionOperandType.Binary))
        {
            var rightOperands = ExpressionHelper.GetOperands(binaryExpression.LeftOperand.DataType, ExpressionOperandType.Binary, true);
            binaryExpression.RightOperand = ExpressionHelper.ExpressionFactory.GetCopy(rightOperands.First());
        }
        return CreateItem(binaryExpression);
    }

    /// <summary>
    /// A null item or an item with a null expression is ignored.
    /// </summary>
    internal void Add(BinaryExpressionItem item)
    {
        if (item?.Expression != null)
            ExpressionList.Expressions.Add(item.Expression);
    }

    /// <summary>
    /// Unlike Add, this dereferences the item without a null check.
    /// </summary>
    internal void Remove(BinaryExpressionItem item) => ExpressionList.Expressions.Remove(item.Expression);
}
