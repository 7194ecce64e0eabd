/*
 * Shows and edits the condition groups of an AlertData and keeps groupControllers in the same
 * order as alertData.Groups. OnPopulate rebuilds one ConditionGroupViewController per stored
 * group. After that, the add button, the placeholder's add button and each group's remove request
 * add or remove a group in both lists. After each add or remove, the first group is marked IF and
 * the rest OR, a placeholder appears when no group is left, and the add button is disabled at
 * MaxGroupsCount groups. OnAdd, OnRemove and the value-changed notification report these changes
 * to the owner, and the collapser button hides or shows the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public class ConditionSetViewController : TemplateViewController
{
    private const string ToggleItemVisibilityClass = "toggle_item_visibility";
    private const string LocalizationGroup = "Alert";
    private const string EmptyContentKey = "emptyContent";
    private const string AddButtonKey = "AddButton";
    private const string ItemsKey = "items";
    private const string OpenClass = "open";
    private const string LabelKey = "label";
    /// <summary>
    /// Upper bound on groups, checked in AddGroupController and AddGroup and mirrored by the add
    /// button; e.g. 19 groups leaves the button enabled and 20 disables it.
    /// </summary>
    private const int MaxGroupsCount = 20;
    private readonly ButtonViewController addButton;
    /// <summary>
    /// Holds the controllers in group order, so the first entry is the IF group and every later one
    /// is OR. SettingItemAlertDataViewController reads it to check whether any group exists.
    /// </summary>
    public readonly List<ConditionGroupViewController> groupControllers;
    private readonly AlertData alertData;
    public readonly ButtonViewController collapserButton;
    private readonly LabelViewController conditionsLabel;
    private bool isCollapsed;

    public event Action OnAdd;

    public event Action OnRemove;

    private bool IsCollapsed
    {
        get
        {
            return isCollapsed;
        }
        set
        {
            if (isCollapsed != value)
            {
                isCollapsed = value;
                // Collapsing hides the element with this controller's own ElementId, and expanding
                // shows it again; the HTML is only touched when the value actually changes.
                BindedObject.UpdateHtml(ElementId, isCollapsed ? HtmlAction.SetHidden : HtmlAction.SetVisible, j.ll.걬겟());
            }
        }
    }
    public ConditionSetViewController(IHtmlBindable bindedObject, AlertData conditionSet, string templateName = "conditions_list", string parentId = null)
        : base(bindedObject, templateName, parentId)
    {
        alertData = conditionSet;
        groupControllers = new List<ConditionGroupViewController>();
        addButton = new ButtonViewController(BindedObject, ElementId + j.ll.걮검());
        // The add button is wired in the constructor, but the collapser's Click is wired in
        // OnInitialize, so the collapser only responds after Initialize.
        addButton.Click += new EventHandler(this.AddButton_Click);
        collapserButton = new ButtonViewController(BindedObject, ElementId + j.ll.걮걋());
        conditionsLabel = new LabelViewController(BindedObject, ElementId + j.ll.걩걚());
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        foreach (ConditionGroupViewController groupController in groupControllers)
        {
            groupController.Initialize();
        }

        addButton.Initialize();
        collapserButton.Initialize();
        collapserButton.Click += new EventHandler(this.CollapserButton_Click);
        Localize();
    }

    public override void Localize()
    {
        base.Localize();
        addButton.Text = TradingPlatform.BusinessLayer.loc._(j.ll.걮겫(), null, j.ll.걮걠());
        addButton.Tooltip = string.Format(TradingPlatform.BusinessLayer.loc._(j.ll.걮걪(), null, j.ll.걮걠()), TradingPlatform.BusinessLayer.loc._(j.ll.걮걾(), null, j.ll.걮걠()));
        conditionsLabel.Text = TradingPlatform.BusinessLayer.loc._(j.ll.걩걂(), null, j.ll.걮걠());
        collapserButton.Tooltip = TradingPlatform.BusinessLayer.loc._(j.ll.걮걧(), null, j.ll.걮걠());
    }

    protected override void OnPopulate()
    {
        base.OnPopulate();
        // The rendered items container and the controller list are both cleared before rebuilding,
        // so populating twice leaves no duplicate groups on screen or in groupControllers.
        BindedObject.UpdateHtml(ElementId + j.ll.걮것(), HtmlAction.SetInnerHtml, string.Empty);
        groupControllers.Clear();
        collapserButton.Populate();
        // Each stored group gets a controller and raises OnAdd once per group. If more than
        // MaxGroupsCount groups are stored, only the first 20 are shown and the rest stay in
        // alertData without a view.
        foreach (ConditionGroup item in alertData.Groups)
        {
            this.AddGroupController(item);
        }

        addButton.Populate();
        this.UpdateEmptyContent(!groupControllers.Any());
    }

    protected override void UpdateEnability()
    {
        // The enabled state is pushed down to the add button and to every group before the base
        // update runs.
        addButton.Enabled = base.Enabled;
        foreach (ConditionGroupViewController groupController in groupControllers)
        {
            groupController.Enabled = base.Enabled;
        }

        base.UpdateEnability();
    }

    protected override void UnsubscribeEvents()
    {
        BindedObject.RemoveEventHandler(j.ll.걮겳(), j.ll.걺걤(), new JavaScriptHandler(this.EmptyContentAddButton_Click));
        base.UnsubscribeEvents();
    }

    private void CollapserButton_Click(object sender, EventArgs e)
    {
        IsCollapsed = !IsCollapsed;
    }

    private void AddGroupController(ConditionGroup conditionGroup)
    {
        // At the cap this does nothing, so callers cannot assume a controller was created.
        if (groupControllers.Count < MaxGroupsCount)
        {
            ConditionGroupViewController conditionGroupViewController = new ConditionGroupViewController(BindedObject, conditionGroup, alertData.Columns, alertData.TableDictionary, ElementId + j.ll.걮것());
            conditionGroupViewController.RemoveRequested += new Action<ConditionGroupViewController>(this.GroupController_RemoveRequested);
            conditionGroupViewController.ValueChanged += new ViewControllerValueChangedHandler(this.GroupController_ValueChanged);
            conditionGroupViewController.Initialize();
            conditionGroupViewController.Populate();
            // The type is chosen before the add: an empty list means this is the first group,
            // which gets IF. With two groups already present, the new third one gets OR.
            conditionGroupViewController.ConditionControllerType = ((!groupControllers.Any()) ? ConditionControllerType.IF : ConditionControllerType.OR);
            groupControllers.Add(conditionGroupViewController);
            OnAdd?.Invoke();
        }
    }

    private void GroupController_ValueChanged(ViewController viewController)
    {
        OnValueChanged(null);
    }

    private void AddButton_Click(object sender, EventArgs e)
    {
        this.AddGroup();
    }

    private void GroupController_RemoveRequested(ConditionGroupViewController groupController)
    {
        // The group is removed from both the view list and alertData.Groups so the two stay
        // aligned. The placeholder, the IF/OR labels and the add button are then refreshed; e.g.
        // removing the IF group of three makes the former second group the IF one.
        groupControllers.Remove(groupController);
        alertData.Groups.Remove(groupController.conditionGroup);
        this.UpdateEmptyContent(!groupControllers.Any());
        this.UpdateConditionTypes();
        this.UpdateAddButtonEnability();
        OnRemove?.Invoke();
    }

    private void EmptyContentAddButton_Click(string elementId, object args)
    {
        this.AddGroup();
    }

    private void UpdateEmptyContent(bool isEmpty)
    {
        // The placeholder and button ids are derived from ElementId, so each condition set gets
        // its own. Both branches build the same ids, which lets removal find what insertion
        // created.
        string emptyContentId = $"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}";
        string emptyContentButtonId = $"{emptyContentId}{j.ll.걩걙()}{j.ll.걮겓()}";
        if (isEmpty)
        {
            // The placeholder goes into the same items container that group controllers render
            // into, and its own add button is bound to a handler that runs AddGroup.
            BindedObject.InsertTemplate(j.ll.걮겶(), emptyContentId, ElementId + j.ll.걮것());
            BindedObject.AddEventHandler(emptyContentButtonId, j.ll.걺걤(), new JavaScriptHandler(this.EmptyContentAddButton_Click), addPrefix: true);
            BindedObject.UpdateHtml(emptyContentButtonId, HtmlAction.SetTooltip, TradingPlatform.BusinessLayer.loc._(j.ll.걮겢(), null, j.ll.걮걠()));
            BindedObject.UpdateHtml(emptyContentButtonId, HtmlAction.SetInnerHtml, TradingPlatform.BusinessLayer.loc._(j.ll.걮겢(), null, j.ll.걮걠()));
            BindedObject.UpdateHtml($"{emptyContentId}{j.ll.겕걭()}", HtmlAction.SetInnerHtml, TradingPlatform.BusinessLayer.loc._(j.ll.걮걽(), null, j.ll.걮걠()) + j.ll.걪());
        }
        else
        {
            // Removes the placeholder and its click handler. AddGroup takes this branch on every
            // add, including when no placeholder is present.
            BindedObject.UpdateHtml(emptyContentId, HtmlAction.RemoveElement, string.Empty);
            BindedObject.RemoveEventHandler(emptyContentButtonId, j.ll.걺걤(), new JavaScriptHandler(this.EmptyContentAddButton_Click));
        }
    }

    private void AddGroup()
    {
        // At the cap no group is created; the add button is only re-synced to disabled.
        if (groupControllers.Count >= MaxGroupsCount)
        {
            this.UpdateAddButtonEnability();
            return;
        }

        // The list is expanded first so the new group is visible.
        IsCollapsed = false;
        ConditionGroup conditionGroup = new ConditionGroup();
        // A new group starts with one condition on the first column; First() throws
        // InvalidOperationException when alertData.Columns is empty.
        conditionGroup.ConditionItems.Add(new ConditionItem
        {
            Column = alertData.Columns.First()
        });
        this.AddGroupController(conditionGroup);
        // Only reached below the limit, so AddGroupController has created a controller for it.
        alertData.Groups.Add(conditionGroup);
        OnValueChanged();
        this.UpdateEmptyContent(false);
        this.UpdateConditionTypes();
        this.UpdateAddButtonEnability();
    }

    private void UpdateConditionTypes()
    {
        if (!groupControllers.Any())
        {
            return;
        }

        // All groups are reset to OR and then the first is set to IF, so exactly one IF remains
        // after a removal. An empty list returns early, since First() would throw.
        groupControllers.ForEach(delegate(ConditionGroupViewController controller)
        {
            controller.ConditionControllerType = ConditionControllerType.OR;
        });
        groupControllers.First().ConditionControllerType = ConditionControllerType.IF;
    }

    private void UpdateAddButtonEnability()
    {
        addButton.Enabled = groupControllers.Count < MaxGroupsCount;
    }
}
