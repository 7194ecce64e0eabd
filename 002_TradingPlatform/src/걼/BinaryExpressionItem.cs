/*
 * Presents one binary expression (left operand, condition, right operand) as an editable settings
 * list and writes edits back into that same expression object. The Settings getter rebuilds the
 * items on every read, and its action items call the Select and Edit methods, which open plugins
 * through Application.Instance.SendCommand and pass callbacks. Those callbacks replace operands
 * with factory copies, reconcile the condition and right operand, and raise Changed. Removal only
 * raises RemoveRequested, so the owner has to drop the expression itself. The wrapped expression
 * is held by reference, so every change is made in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace 걼;

internal class BinaryExpressionItem : ICustomizable
{
    private readonly IBinaryExpression expression;
    private readonly Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory operandHelper;
    /// <summary>
    /// Starts true and is changed only by the Settings setter.
    /// </summary>
    private bool isActive = true;

    public bool IsActive
    {
        get => isActive;
        private set => isActive = value;
    }

    public IBinaryExpression Expression => expression;

    public Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory ExOperandHelper => operandHelper;

    /// <summary>
    /// Leaves Expression null, since the readonly field is assigned only by the two-argument
    /// constructor.
    /// </summary>
    public BinaryExpressionItem(Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory helper) => operandHelper = helper;

    /// <summary>
    /// The `as` cast gives null when the source is not an IBinaryExpression, and the Settings
    /// getter and operand methods then dereference a null Expression, so callers pass a binary
    /// expression.
    /// </summary>
    public BinaryExpressionItem(IExpression sourceExpression, Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory helper) : this(helper) => expression = sourceExpression as IBinaryExpression;

    public event Action<BinaryExpressionItem> Changed;

    public event Action<BinaryExpressionItem> RemoveRequested;

    public IList<SettingItem> Settings
    {
        get
        {
            var items = new List<SettingItem>();
            items.Add(new SettingItemAction(j.ll.걩겟(), OnSelectLeftOperand)
            {
                Text = Expression.LeftOperand.Title
            });

            // The main settings are the ones shown inline in the left group; below, they are
            // compared with the operand's full Settings.
            var leftSettings = ExOperandHelper.ExpressionFactory.GetMainSettings(Expression.LeftOperand);
            if (leftSettings != null && leftSettings.Count > 0)
                items.Add(new SettingItemGroup(j.ll.걩겼(), CreateGroupItems(Expression.LeftOperand.Title, leftSettings)));

            // Adds an edit button only when the operand has settings the inline group does not
            // show. For example, 3 settings against 1 main setting gives 3 != 1 and adds the
            // button; when both are null, the counts are equal and no button appears.
            if (Expression.LeftOperand.Settings?.Count != leftSettings?.Count)
                items.Add(new SettingItemIconedAction(j.ll.걩걣(), OnEditLeftOperandSettings)
                {
                    IconType = SettingItemIconedActionType.Edit
                });

            // A unary left operand takes no condition and no right operand, so those items are
            // left out.
            if (Expression.LeftOperand.OperandType != ExpressionOperandType.Unary)
            {
                items.Add(new SettingItemSelector(j.ll.걩걂(), Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory.GetOperandConditionName(Expression.Condition), ExOperandHelper.GetOperandsConditions(Expression.LeftOperand.DataType)));

                var rightOperands = ExOperandHelper.GetOperands(Expression.LeftOperand.DataType, ExpressionOperandType.Binary, true);

                // With at most one candidate right operand there is nothing to choose, so the
                // selector is read-only.
                items.Add(new SettingItemAction(j.ll.걩겧(), OnSelectRightOperand)
                {
                    Text = Expression.RightOperand.Title,
                    VisibilityMode = (rightOperands.Count() <= 1) ? VisibilityMode.ReadOnly : VisibilityMode.Modifiable
                });

                var rightSettings = ExOperandHelper.ExpressionFactory.GetMainSettings(Expression.RightOperand);
                if (rightSettings != null && rightSettings.Count > 0)
                    items.Add(new SettingItemGroup(j.ll.걩겸(), CreateGroupItems(Expression.RightOperand.Title, rightSettings)));

                if (Expression.RightOperand.Settings?.Count != rightSettings?.Count)
                    items.Add(new SettingItemIconedAction(j.ll.걩겴(), OnEditRightOperandSettings)
                    {
                        IconType = SettingItemIconedActionType.Edit
                    });
            }

            items.Add(new SettingItemIconedAction(j.ll.걩겷(), OnRemove)
            {
                IconType = SettingItemIconedActionType.Remove
            });

            return items;
        }
        set
        {
            // Each key is optional and only the keys present are applied. A group value that is
            // not a List<SettingItem> is assigned as null.
            var holder = new SettingsHolder(value);

            if (holder.TryGetValue(j.ll.걩겄(), out var activeItem))
                IsActive = (bool)activeItem.Value;

            if (holder.TryGetValue(j.ll.걩겼(), out var leftItem))
                if (leftItem is SettingItemGroup leftGroup)
                    Expression.LeftOperand.Settings = leftGroup.Value as List<SettingItem>;

            // The selector holds the condition's display name, which is turned back into a
            // condition value here.
            if (holder.TryGetValue(j.ll.걩걂(), out var conditionItem))
                Expression.Condition = Mitano.C_M.AlgoLab.Presentation.ExpressionOperandCollectionFactory.GetOperandCondition(conditionItem.Value.ToString());

            if (holder.TryGetValue(j.ll.걩겸(), out var rightItem))
                if (rightItem is SettingItemGroup rightGroup)
                    Expression.RightOperand.Settings = rightGroup.Value as List<SettingItem>;
        }
    }

    /// <summary>
    /// Passed as the callback of CustomExpressionOperand. It raises Changed only when a changed
    /// setting shares a name with a main setting, and stops at the first match. For example, main
    /// {Period} with changed {Color} raises nothing.
    /// </summary>
    private void OnOperandSettingsChanged(IExpressionOperand operand, IList<SettingItem> changedSettings)
    {
        var mainSettings = ExOperandHelper.ExpressionFactory.GetMainSettings(operand);
        var changed = false;
        foreach (var mainItem in mainSettings ?? Enumerable.Empty<SettingItem>())
        {
            if (changedSettings.Any(item => item.Name.Equals(mainItem.Name)))
                changed = true;

            if (changed)
                break;
        }

        if (changed)
            RaiseChanged();
    }

    /// <summary>
    /// For each setting whose Text differs from the operand title, ignoring case, adds a label
    /// before a GetCopy of the setting. With title "RSI", a setting with Text "Period" gets a label
    /// and "rsi" does not.
    /// </summary>
    private IList<SettingItem> CreateGroupItems(string title, IList<SettingItem> settings)
    {
        var result = new List<SettingItem>();

        foreach (var item in settings)
        {
            if (string.Compare(title, item.Text, true) != 0)
                result.Add(new SettingItemLabel(item.Name + j.ll.걩걱(), null)
                {
                    Text = item.Text + j.ll.걩걙()
                });

            result.Add(item.GetCopy());
        }

        return result;
    }

    /// <summary>
    /// The picker lists every operand, unfiltered. After a pick, ApplyLeftOperand runs before
    /// onSelected, so the condition and right operand already fit the new left operand when the
    /// caller continues.
    /// </summary>
    public void SelectLeftOperand(Action onSelected = null)
    {
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Marker = GetHashCode() + j.ll.걩겘(),
            Name = j.ll.걩걟(),
            Parameters = new PluginParameters() { }
                    .Add(j.ll.걉(), ExOperandHelper.GetOperands(null, null, false))
                    .Add(j.ll.걮(), NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition)
                    .Add(j.ll.걼겓(), new Action<IExpressionOperand>(delegate (IExpressionOperand operand)
                    {
                        Expression.LeftOperand = ExOperandHelper.ExpressionFactory.GetCopy(operand);

                        ApplyLeftOperand();

                        onSelected?.Invoke();
                    }))
        });
    }

    /// <summary>
    /// Right candidates are limited to binary operands with the left operand's data type.
    /// </summary>
    public void SelectRightOperand()
    {
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Marker = GetHashCode() + j.ll.걩걘(),
            Name = j.ll.걩걟(),
            Parameters = new PluginParameters() { }
                    .Add(j.ll.걉(), ExOperandHelper.GetOperands(Expression.LeftOperand.DataType, ExpressionOperandType.Binary, true))
                    .Add(j.ll.걮(), NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition)
                    .Add(j.ll.걼겓(), new Action<IExpressionOperand>(SetRightOperand))
        });
    }

    /// <summary>
    /// Keeps the current condition if the new data type supports it and otherwise takes the first
    /// one; First throws if the list is empty.
    /// </summary>
    private void ApplyLeftOperand()
    {
        var conditions = ExOperandHelper.GetOperandConditions(Expression.LeftOperand.DataType);
        if (!conditions.Contains(Expression.Condition))
            Expression.Condition = conditions.First();

        // The candidates are looked up with the left operand's own operand type. An empty list
        // leaves the right operand as it is.
        var operands = ExOperandHelper.GetOperands(Expression.LeftOperand.DataType, Expression.LeftOperand.OperandType, true);
        // The else binds to the inner if. A unary left operand clears an existing right operand;
        // otherwise a missing right operand, or one whose data type differs, is replaced by a copy
        // of the first candidate. For example, a number right operand after a bool left is picked
        // becomes the first bool candidate.
        if (operands.Any())
            if (Expression.RightOperand != null && Expression.LeftOperand.OperandType == ExpressionOperandType.Unary)
                Expression.RightOperand = null;
            else if (Expression.RightOperand == null || Expression.LeftOperand.DataType != Expression.RightOperand.DataType)
                Expression.RightOperand = ExOperandHelper.ExpressionFactory.GetCopy(operands.First());

        RaiseChanged();
    }

    private void RaiseChanged()
    {
        Changed?.Invoke(this);
    }

    private object OnSelectLeftOperand(object sender)
    {
        SelectLeftOperand();

        return true;
    }

    private object OnEditLeftOperandSettings(object sender)
    {
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Marker = GetHashCode() + j.ll.걩겘(),
            Name = j.ll.걩겞(),
            Parameters = new PluginParameters() { }
                .Add(j.ll.걩겡(), new Mitano.C_M.AlgoLab.Presentation.CustomExpressionOperand(Expression.LeftOperand, OnOperandSettingsChanged))
                .Add(j.ll.겇(), Expression.LeftOperand.Title)
        });

        return true;
    }

    private object OnSelectRightOperand(object sender)
    {
        SelectRightOperand();

        return true;
    }

    private object OnEditRightOperandSettings(object sender)
    {
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Marker = GetHashCode() + j.ll.걩걘(),
            Name = j.ll.걩겞(),
            Parameters = new PluginParameters() { }
                .Add(j.ll.걩겡(), new Mitano.C_M.AlgoLab.Presentation.CustomExpressionOperand(Expression.RightOperand, OnOperandSettingsChanged))
                .Add(j.ll.겇(), Expression.RightOperand.Title)
        });

        return true;
    }

    private object OnRemove(object sender)
    {
        RemoveRequested?.Invoke(this);

        return true;
    }

    /// <summary>
    /// Unlike the left side, this does not recheck the condition, because right candidates already
    /// match the left data type.
    /// </summary>
    private void SetRightOperand(IExpressionOperand operand)
    {
        Expression.RightOperand = ExOperandHelper.ExpressionFactory.GetCopy(operand);

        RaiseChanged();
    }

    public const string LeftOperandTypeKey = "LeftOperandType";
    public const string ConditionsKey = "Conditions";
    public const string RightOperandTypeKey = "RightOperandType";
}
