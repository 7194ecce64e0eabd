/*
 * Wraps an expression container with the operand factory and creates list wrappers for it. AddList
 * both creates a new list and registers it in the container. CreateListItem only wraps an existing
 * list, and RemoveList removes the underlying list from the container.
 */
using TradingPlatform.PresentationLayer.Plugins;

namespace 걼;

internal class ExpressionContainerItem
{
    private bool isActive;
    private IExpressionContainer expressionContainer;
    private Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory operandHelper;

    public bool IsActive
    {
        get => isActive;
        set => isActive = value;
    }

    public IExpressionContainer ExpressionContainer
    {
        get => expressionContainer;
        set => expressionContainer = value;
    }

    public Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory ExpressionOperandHelper
    {
        get => operandHelper;
        set => operandHelper = value;
    }

    /// <summary>
    /// The two-argument constructor chains here, so every item starts active.
    /// </summary>
    public ExpressionContainerItem() => IsActive = true;

    public ExpressionContainerItem(IExpressionContainer container, Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory helper) : this()
    {
        ExpressionContainer = container;
        ExpressionOperandHelper = helper;
    }

    internal ExpressionListItem AddList()
    {
        var listItem = new ExpressionListItem(ExpressionOperandHelper);
        ExpressionContainer.ExpressionLists.Add(listItem.ExpressionList);
        return listItem;
    }

    /// <summary>
    /// Does not add the list to the container, unlike AddList.
    /// </summary>
    internal ExpressionListItem CreateListItem(IExpressionList list)
    {
        return new ExpressionListItem(list, ExpressionOperandHelper);
    }

    internal void RemoveList(ExpressionListItem listItem)
    {
        ExpressionContainer.ExpressionLists.Remove(listItem.ExpressionList);
    }
}
