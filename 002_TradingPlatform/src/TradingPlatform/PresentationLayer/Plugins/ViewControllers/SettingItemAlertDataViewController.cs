/*
 * Builds the editor for one alert stored as an AlertData in a SettingItem: a name box, an enabled
 * check box, a trading-confirmation check box, a description, the condition groups and the
 * actions. Each child's change handler writes its value straight into alertData and then raises
 * this controller's own value-changed notification. Whether the alert can be switched on depends
 * on two children, so UpdateEnabledCheckBox runs after populate and whenever a condition group or
 * action is added or removed. When AlertData.FilterAlert is set, the controller works in Filter
 * mode and hides the name, confirmation, actions and collapser.
 */
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public class SettingItemAlertDataViewController : SettingItemViewController
{
    private const string LocalizationGroup = "Alert";
    public const string CheckBox = "CheckBox";
    public const string DropBox = "DropBox";
    private const string NameTextBoxId = "nameTextBox";
    private const string HeaderLabelId = "headerLabel";
    private const string CheckBoxId = "checkBox";
    private const string ConfirmTradingOperationId = "confirmTradingOperation";
    private const string DescriptionId = "description";
    private const string ConditionSeparatorId = "conditionSeparator";
    private readonly ConditionSetViewController conditionSetViewController;
    private readonly ActionsContainerTemplateViewController actionsViewController;
    private TextBoxViewController nameTextBox;
    private LabelViewController descriptionLabel;
    private CheckBoxViewController enabledCheckBox;
    private CheckBoxViewController confirmTradingCheckBox;
    private AlertData alertData;
    private AlertDataType alertType;

    public SettingItemAlertDataViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
        : base(bindedObject, settingItem, j.ll.걎걵(), parentId)
    {
        // settingItem.Value must be an AlertData. For any other value, as gives null and the
        // alertData.Actions access two lines below throws NullReferenceException.
        alertData = settingItem.Value as AlertData;
        conditionSetViewController = new ConditionSetViewController(BindedObject, alertData, j.ll.걎겲(), j.ll.걎걾());
        actionsViewController = new ActionsContainerTemplateViewController(BindedObject, alertData.Actions, alertData.Columns, j.ll.걎걾());
        nameTextBox = new TextBoxViewController(BindedObject, j.ll.걎걡());
        enabledCheckBox = new CheckBoxViewController(BindedObject, j.ll.걎걯());
        confirmTradingCheckBox = new CheckBoxViewController(BindedObject, j.ll.걎겚());
        descriptionLabel = new LabelViewController(BindedObject, j.ll.걎겥());
        // The mode is fixed at construction, so a later change to FilterAlert does not switch it.
        alertType = alertData.FilterAlert ? AlertDataType.Filter : AlertDataType.Alert;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        BindedObject.InsertTemplate(j.ll.걥걜(), j.ll.걥걜());
        // These two templates are inserted only in Alert mode.
        if (alertType == AlertDataType.Alert)
        {
            BindedObject.InsertTemplate(j.ll.걎겗(), j.ll.걎걡(), j.ll.걥걜());
            BindedObject.InsertTemplate(j.ll.걎겊(), j.ll.걎겚(), j.ll.걥걜());
        }

        BindedObject.InsertTemplate(j.ll.걎걕(), j.ll.걎걕(), j.ll.걎걾());
        // Each child is initialized before its handlers are attached, so anything it raises during
        // its own initialization does not reach this controller.
        conditionSetViewController.Initialize();
        conditionSetViewController.ValueChanged += new ViewControllerValueChangedHandler(this.ConditionSet_ValueChanged);
        conditionSetViewController.OnAdd += ConditionSet_OnAdd;
        conditionSetViewController.OnRemove += ConditionSet_OnRemove;
        if (alertType == AlertDataType.Alert)
        {
            BindedObject.InsertTemplate(j.ll.걎걕(), j.ll.걎걕(), j.ll.걎걾());
        }

        actionsViewController.Initialize();
        actionsViewController.ValueChanged += new ViewControllerValueChangedHandler(this.ActionsContainer_ValueChanged);
        actionsViewController.OnAddAction += new Action<ActionWrapper>(this.ActionsContainer_OnAddAction);
        actionsViewController.OnRemoveAction += new Action<ActionWrapper>(this.ActionsContainer_OnRemoveAction);
        confirmTradingCheckBox.Initialize();
        confirmTradingCheckBox.ValueChanged += new ViewControllerValueChangedHandler(this.ConfirmTradingCheckBox_ValueChanged);
        nameTextBox.Initialize();
        nameTextBox.ValueChanged += new ViewControllerValueChangedHandler(this.NameTextBox_ValueChanged);
        enabledCheckBox.Initialize();
        enabledCheckBox.ValueChanged += new ViewControllerValueChangedHandler(EnabledCheckBox_ValueChanged);
        // The check box is set from the stored value here and again in OnPopulate.
        enabledCheckBox.Checked = alertData.Enabled;
        descriptionLabel.Initialize();
        // The description is hidden in Filter mode.
        descriptionLabel.Visible = alertType != AlertDataType.Filter;
        UpdateVisibility();
        Localize();
    }

    public override void Localize()
    {
        base.Localize();
        descriptionLabel.Text = TradingPlatform.BusinessLayer.loc._(j.ll.걎걫(), null, j.ll.걎겦());
        nameTextBox.Label = TradingPlatform.BusinessLayer.loc._(j.ll.걎걁(), null, j.ll.걎겦());
        // The header text depends on the mode: one localized string for Alert and another for
        // Filter.
        BindedObject.UpdateHtml(j.ll.걎견(), HtmlAction.SetInnerHtml, (alertType == AlertDataType.Alert) ? TradingPlatform.BusinessLayer.loc._(j.ll.걎걔(), null, j.ll.걎겦()) : TradingPlatform.BusinessLayer.loc._(j.ll.걎걒(), null, j.ll.걎겦()));
        if (confirmTradingCheckBox != null)
        {
            confirmTradingCheckBox.Label = TradingPlatform.BusinessLayer.loc._(j.ll.걎걑(), null, j.ll.걎겦());
        }
    }

    private void ActionsContainer_OnRemoveAction(ActionWrapper action)
    {
        UpdateEnabledCheckBox();
    }

    protected override void OnPopulate()
    {
        base.OnPopulate();
        conditionSetViewController.Populate();
        actionsViewController.Populate();
        enabledCheckBox.Populate();
        enabledCheckBox.Checked = alertData.Enabled;
        confirmTradingCheckBox.Populate();
        confirmTradingCheckBox.Checked = alertData.NeedConfirmTrading;
        nameTextBox.Populate();
        nameTextBox.Text = alertData.Name;
        descriptionLabel.Populate();
        // This runs last, after every child is populated, because it reads both the action list
        // and the condition group controllers.
        UpdateEnabledCheckBox();
    }

    public override void Dispose()
    {
        // Each child's handlers are removed before that child is disposed, so this controller
        // stops receiving its events.
        conditionSetViewController.OnAdd -= ConditionSet_OnAdd;
        conditionSetViewController.OnRemove -= ConditionSet_OnRemove;
        conditionSetViewController.ValueChanged -= new ViewControllerValueChangedHandler(this.ConditionSet_ValueChanged);
        conditionSetViewController.Dispose();
        actionsViewController.OnRemoveAction -= new Action<ActionWrapper>(this.ActionsContainer_OnRemoveAction);
        actionsViewController.ValueChanged -= new ViewControllerValueChangedHandler(this.ActionsContainer_ValueChanged);
        actionsViewController.OnAddAction -= new Action<ActionWrapper>(this.ActionsContainer_OnAddAction);
        actionsViewController.Dispose();
        if (confirmTradingCheckBox != null)
        {
            confirmTradingCheckBox.ValueChanged -= new ViewControllerValueChangedHandler(this.ConfirmTradingCheckBox_ValueChanged);
            confirmTradingCheckBox.Dispose();
        }

        nameTextBox.ValueChanged -= new ViewControllerValueChangedHandler(this.NameTextBox_ValueChanged);
        nameTextBox.Dispose();
        enabledCheckBox.ValueChanged -= new ViewControllerValueChangedHandler(EnabledCheckBox_ValueChanged);
        enabledCheckBox.Dispose();
        base.Dispose();
    }

    private void ConditionSet_OnRemove()
    {
        UpdateEnabledCheckBox();
    }

    private void ConditionSet_OnAdd()
    {
        UpdateEnabledCheckBox();
    }

    private void ActionsContainer_ValueChanged(ViewController viewController)
    {
        // Replaces alertData.Actions with the container's own list and recomputes IsColoringAlert,
        // which is true when at least one action controller reports IsColoring.
        alertData.Actions = actionsViewController.actions;
        alertData.IsColoringAlert = actionsViewController.actionViewControllers.Any((ActionBaseTemplateViewController action) => action.IsColoring);
        OnValueChanged();
    }

    private void ConfirmTradingCheckBox_ValueChanged(ViewController viewController)
    {
        alertData.NeedConfirmTrading = confirmTradingCheckBox.Checked;
        OnValueChanged();
    }

    private void ConditionSet_ValueChanged(ViewController viewController)
    {
        OnValueChanged();
    }

    private void ActionsContainer_OnAddAction(ActionWrapper action)
    {
        // The new action is appended before the enable state is re-evaluated, so a first action
        // can make the check box available when a condition group already exists.
        alertData.Actions.Add(action);
        UpdateEnabledCheckBox();
    }

    private void NameTextBox_ValueChanged(ViewController viewController)
    {
        alertData.Name = nameTextBox.Text;
        OnValueChanged();
    }

    private void EnabledCheckBox_ValueChanged(ViewController viewController)
    {
        alertData.Enabled = enabledCheckBox.Checked;
        OnValueChanged();
    }

    private void UpdateVisibility()
    {
        // Alert mode shows the name box, confirmation check box, actions and collapser, and Filter
        // mode hides them.
        bool flag = alertType == AlertDataType.Alert;
        if (flag)
        {
            BindedObject.UpdateHtml(j.ll.걎걕(), HtmlAction.SetVisible, j.ll.겨걟());
        }
        else
        {
            BindedObject.UpdateHtml(j.ll.걎걕(), HtmlAction.SetVisible, j.ll.겨겞());
        }

        conditionSetViewController.collapserButton.Visible = flag;
        actionsViewController.Visible = flag;
        nameTextBox.Visible = flag;
        confirmTradingCheckBox.Visible = flag;
    }

    private void UpdateEnabledCheckBox()
    {
        // The alert can be switched on only with at least one action and at least one condition
        // group. When allowed, the box mirrors alertData.Enabled; otherwise it is unchecked and
        // disabled. E.g. two actions and no group give false.
        bool flag = alertData.Actions.Count > 0 && conditionSetViewController.groupControllers.Any();
        if (flag)
        {
            enabledCheckBox.Checked = alertData.Enabled;
        }
        else
        {
            enabledCheckBox.Checked = false;
        }

        enabledCheckBox.Enabled = flag;
        UpdateEnabledCheckBoxTooltip();
    }

    private void UpdateEnabledCheckBoxTooltip()
    {
        // There are four tooltips, one per pairing of mode and enabled state, so this must run
        // after Enabled is set, as UpdateEnabledCheckBox does.
        if (alertType == AlertDataType.Alert)
        {
            if (enabledCheckBox.Enabled)
            {
                enabledCheckBox.Tooltip = TradingPlatform.BusinessLayer.loc._(j.ll.걎겖(), null, j.ll.걎겦());
            }
            else
            {
                enabledCheckBox.Tooltip = TradingPlatform.BusinessLayer.loc._(j.ll.걎걿(), null, j.ll.걎겦());
            }
        }
        else if (enabledCheckBox.Enabled)
        {
            enabledCheckBox.Tooltip = TradingPlatform.BusinessLayer.loc._(j.ll.걎걷(), null, j.ll.걎겦());
        }
        else
        {
            enabledCheckBox.Tooltip = TradingPlatform.BusinessLayer.loc._(j.ll.걎걓(), null, j.ll.걎겦());
        }
    }

    /// <summary>
    /// Alert is chosen unless AlertData.FilterAlert is set.
    /// </summary>
    private enum AlertDataType
    {
        Alert = 0,
        Filter = 1
    }
}
