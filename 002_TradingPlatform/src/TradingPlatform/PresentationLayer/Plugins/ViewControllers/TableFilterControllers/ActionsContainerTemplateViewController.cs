/*
 * Drives an HTML-bound editor for a list of table alert actions: the settings of each
 * ActionWrapper become one child view controller under a shared items container, up to five of
 * them. OnPopulate disposes and rebuilds every child from the actions list, and it reruns whenever
 * a child changes its action type, so the new type gets its matching controller class. Child
 * edits, additions and removals are all re-raised through OnValueChanged, and additions and
 * removals also fire OnAddAction and OnRemoveAction. An empty-content template with its own add
 * link is inserted while no children exist. The second namespace holds a small subclass that
 * supplies default settings.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer.Plugins;
    using TradingPlatform.PresentationLayer.Renderers.Table;
    using Constants = TradingPlatform.PresentationLayer.Renderers.Chart.Constants;

    /// <summary>
    /// Parent of the per-action editors. Its element id is the prefix for the ids of the add
    /// button, the collapse button, the empty label and the items container.
    /// </summary>
    public class ActionsContainerTemplateViewController : TemplateViewController
    {
        /// <summary>
        /// Upper bound on child controllers, checked by both the add path and SetButtonAddEnable.
        /// For example, with 4 children an add makes 5, and the add button is then disabled because
        /// 5 &lt; 5 is false.
        /// </summary>
        private const int MaxActionsCount = 5;
        private const string AlertItemsId = "alert_items";
        private const string DefaultOpenValue = "open";
        private const string ItemsId = "items";
        private const string AddId = "add";
        private const string CollapseId = "collapse";
        private const string LabelId = "label";
        private const string EmptyContentId = "emptyContent";
        private const string AddButtonId = "AddButton";
        private const string TextId = "text";

        /// <summary>
        /// Whitelist that OnPopulate uses when rebuilding: an action whose stored type code is
        /// absent here gets no controller, even if AddActionViewController has a case for it. It is
        /// a public, mutable static list, so any change to it affects every instance.
        /// </summary>
        public static List<TableAlertActionCodes> RegisteredActions = new List<TableAlertActionCodes>
        {
            TableAlertActionCodes.MessageAction,
            TableAlertActionCodes.SoundAction,
            TableAlertActionCodes.ColoringCellAction,
            TableAlertActionCodes.ColoringRow,
            TableAlertActionCodes.PlaceOrderAction,
            TableAlertActionCodes.PlaceBuyMarkerOrder,
            TableAlertActionCodes.PlaceSellMarkerOrder,
            TableAlertActionCodes.CancelAllOrdersAction,
            TableAlertActionCodes.CancelBuyOrdersAction,
            TableAlertActionCodes.CancelSellOrdersAction,
            TableAlertActionCodes.CancelLimitOrdersAction,
            TableAlertActionCodes.CancelStopOrdersAction,
            TableAlertActionCodes.CloseAllPositions,
            TableAlertActionCodes.ClosePositionBySymbol,
            TableAlertActionCodes.CloseNegativePositionsAction,
            TableAlertActionCodes.ClosePositivePositionsAction,
            TableAlertActionCodes.CloseLongPositionsAction,
            TableAlertActionCodes.CloseShortPositionsAction,
            TableAlertActionCodes.Flatten,
        };

        /// <summary>
        /// Settings source for OnPopulate. The constructor keeps the caller's list reference, so
        /// the in-place Clear and Add in RemoveActionHandler change that caller's list until
        /// ActionTypeChangedHandler swaps in a new one.
        /// </summary>
        public List<ActionWrapper> actions;
        /// <summary>
        /// Live child controllers in creation order. Both the add limit and the empty-content state
        /// are judged by this list's count, not by actions.
        /// </summary>
        public List<ActionBaseTemplateViewController> actionViewControllers;

        private readonly ButtonViewController buttonViewController_add;
        private readonly ButtonViewController buttonViewController_collapse;
        private readonly LabelViewController labelViewController_emptyContent;
        private readonly List<ColumnBaseInformation> kitchensinkColumns;
        /// <summary>
        /// Backing flag for IsCollapsed. It starts false, which is the open state.
        /// </summary>
        private bool isCollapsed;

        public ActionsContainerTemplateViewController(IHtmlBindable bindedObject, List<ActionWrapper> actions,
            List<ColumnBaseInformation> columns, string parentId = null) : base(bindedObject, "template.action_container", parentId)
        {
            this.actions = actions;
            kitchensinkColumns = columns;
            this.actionViewControllers = new List<ActionBaseTemplateViewController>();
            // Each child control is bound by its element id plus a fixed suffix, so these ids must
            // match the ids inside the container template.
            buttonViewController_add = new ButtonViewController(BindedObject, ElementId + AddButtonId);
            buttonViewController_collapse = new ButtonViewController(BindedObject, ElementId + CollapseId);
            labelViewController_emptyContent = new LabelViewController(BindedObject, ElementId + EmptyContentId);
        }

        /// <summary>
        /// Pushes a Close or Open HTML update only when the value actually changes, so setting
        /// false on an already open container sends nothing.
        /// </summary>
        private bool IsCollapsed
        {
            get => isCollapsed;
            set
            {
                if (isCollapsed != value)
                {
                    isCollapsed = value;
                    BindedObject.UpdateHtml(ElementId, isCollapsed ? HtmlAction.Close : HtmlAction.Open, DefaultOpenValue);
                }
            }
        }

        /// <summary>
        /// Click and ValueChanged handlers are removed before each disposal, so a disposed button
        /// or child can no longer call back into this controller.
        /// </summary>
        public override void Dispose()
        {
            buttonViewController_collapse.Click -= ButtonViewController_Click_Collapse;
            buttonViewController_collapse.Dispose();
            buttonViewController_add.Click -= ButtonViewController_Click_Add;            
            buttonViewController_add.Dispose();
            foreach (var vc in this.actionViewControllers)
            {
                vc.ValueChanged -= ActionTemplateViewController_OnValueChanged;
                vc.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// The button Click handlers are attached only after each button is initialized. Localize
        /// runs last, so texts are applied once the controls exist.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            buttonViewController_add.Initialize();
            buttonViewController_add.Click += ButtonViewController_Click_Add;       
            buttonViewController_collapse.Initialize();
            buttonViewController_collapse.Click += ButtonViewController_Click_Collapse;
            labelViewController_emptyContent.Initialize();
            this.Localize();
        }

        /// <summary>
        /// Rebuilds the container from scratch. It disposes and drops the old children, then
        /// empties the items container's HTML so no stale markup survives, then creates one child
        /// per whitelisted action in list order.
        /// </summary>
        protected override void OnPopulate()
        {
            base.OnPopulate();
            foreach (var vc in this.actionViewControllers)
                vc.Dispose();

            this.actionViewControllers.Clear();
            BindedObject.UpdateHtml(ElementId + AlertItemsId, HtmlAction.SetInnerHtml, string.Empty);
            buttonViewController_add.Populate();
            buttonViewController_collapse.Populate();
            labelViewController_emptyContent.Populate();
            foreach (var action in this.actions)
            {
                // Each action's type is read from its setting named TypeId and cast straight to
                // the enum, so every wrapper needs that item with an integer-compatible value.
                var type = (TableAlertActionCodes)action.Items.GetItemByName(TypeId).Value;
                if (RegisteredActions.Contains(type))
                    AddActionViewController(type, action.Items);
            }

            // This call runs after the items container was emptied above, so the empty-content
            // template is inserted into a blank container whenever no child was created.
            this.SetEmptyContentVisible(!this.actionViewControllers.Any());
        }

        /// <summary>
        /// Copies this container's Enabled state onto every child and both buttons before the base
        /// update. This sets the add button to Enabled directly and overrides the limit that
        /// SetButtonAddEnable applied.
        /// </summary>
        protected override void UpdateEnability()
        {
            foreach (var vc in this.actionViewControllers)
                vc.Enabled = this.Enabled;

            buttonViewController_add.Enabled = this.Enabled;
            buttonViewController_collapse.Enabled = this.Enabled;
            base.UpdateEnability();
        }

        /// <summary>
        /// Visibility follows the same propagation pattern, and the items container element is also
        /// toggled directly by id.
        /// </summary>
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            BindedObject.UpdateHtml(ElementId + AlertItemsId, HtmlAction.SetVisible, this.Visible.ToString());
            foreach (var vc in this.actionViewControllers)
                vc.Visible = this.Visible;

            buttonViewController_add.Visible = this.Visible;
            buttonViewController_collapse.Visible = this.Visible;
            labelViewController_emptyContent.Visible= this.Visible;
        }

        /// <summary>
        /// The empty-content texts are refreshed here as well, because that markup is not owned by
        /// a label controller and would otherwise keep its old language.
        /// </summary>
        public override void Localize()
        {
            base.Localize();
            buttonViewController_add.Tooltip = LocalizationManager.GetString(Constants.Actions_Container_Add_Tooltip);
            buttonViewController_add.Text = LocalizationManager.GetString(Constants.Actions_Container_Add);
            labelViewController_emptyContent.Text= LocalizationManager.GetString(Constants.Actions_Container_ListIsEmpty);
            buttonViewController_collapse.Tooltip = LocalizationManager.GetString(Constants.Actions_Container_Expand);
            this.UpdateEmptyContentText();
        }

        /// <summary>
        /// Removes the click handler of the empty-content add link in addition to whatever the base
        /// unsubscribes.
        /// </summary>
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            BindedObject.RemoveEventHandler(j.ll.걮겳(), j.ll.걺걤(), EmptyContentAdd_Click);
        }

        /// <summary>
        /// Factory for a single child. Each child gets a new ActionWrapper around the given
        /// settings list, which is shared rather than copied, and is parented to the items
        /// container. The cell-colouring, row-colouring and place-order editors also receive the
        /// column list. An unmatched code returns without adding anything.
        /// </summary>
        private void AddActionViewController(TableAlertActionCodes code, List<SettingItem> settings)
        {
            ActionBaseTemplateViewController vc;
            switch (code)
            {
                case TableAlertActionCodes.MessageAction:
                    vc = new MessageActionTemplateViewController(BindedObject, TableAlertActionCodes.MessageAction, new ActionWrapper() { Items = settings }, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.TelegramMessageAction:
                    vc = new TelegramMessageActionTemplateViewController(BindedObject, TableAlertActionCodes.TelegramMessageAction, new ActionWrapper() { Items = settings }, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.SoundAction:
                    vc = new SoundActionTemplateViewController(BindedObject, TableAlertActionCodes.SoundAction, new ActionWrapper() { Items = settings }, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.ColoringCellAction:
                    vc = new CloringCellActionTemplateViewController(BindedObject, TableAlertActionCodes.ColoringCellAction, new ActionWrapper() { Items = settings }, kitchensinkColumns, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.ColoringRow:
                    vc = new TableAlertActions.ColoringRowActionTemplateViewController(BindedObject, TableAlertActionCodes.ColoringRow, new ActionWrapper() { Items = settings }, kitchensinkColumns, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.PlaceOrderAction:
                    vc = new TableAlertActions.PlaceOrderActionTemplateViewController(BindedObject, code, new ActionWrapper() { Items = settings }, kitchensinkColumns, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.PlaceBuyMarkerOrder:
                    vc = new TableAlertActions.BuyMarketOrderActionTemplateViewController(BindedObject, code, new ActionWrapper() { Items = settings }, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.PlaceSellMarkerOrder:
                    vc = new TableAlertActions.SellMarketOrderActionTemplateViewController(BindedObject, code, new ActionWrapper() { Items = settings }, ElementId + AlertItemsId);
                    break;
                case TableAlertActionCodes.CancelAllOrdersAction:
                case TableAlertActionCodes.CancelBuyOrdersAction:
                case TableAlertActionCodes.CancelSellOrdersAction:
                case TableAlertActionCodes.CancelLimitOrdersAction:
                case TableAlertActionCodes.CancelStopOrdersAction:
                case TableAlertActionCodes.CloseAllPositions:
                case TableAlertActionCodes.Flatten:
                case TableAlertActionCodes.CloseNegativePositionsAction:
                case TableAlertActionCodes.ClosePositivePositionsAction:
                case TableAlertActionCodes.CloseLongPositionsAction:
                case TableAlertActionCodes.CloseShortPositionsAction:
                case TableAlertActionCodes.ClosePositionBySymbol:
                    // All the cancel and close codes share one controller class and differ only by
                    // the code passed in.
                    vc = new 겱.겱걿(BindedObject, code, new ActionWrapper() { Items = settings }, ElementId + AlertItemsId);
                    break;
                default:
                    vc = null;
                    break;
            }

            if (vc == null)
                return;

            // The child is initialized and populated before its events are subscribed, so no
            // handler here runs during the child's own setup.
            vc.Initialize();
            vc.Populate();
            vc.ValueChanged += ActionTemplateViewController_OnValueChanged;
            vc.ActionTypeChanged += ActionTypeChangedHandler;
            vc.OnRemove += RemoveActionHandler;
            actionViewControllers.Add(vc);
        }

        /// <summary>
        /// Shared by the add button and the empty-content link. It always expands the container,
        /// even when the limit blocks the add.
        /// </summary>
        private void AddActionViewController()
        {
            this.IsCollapsed = false;
            if (actionViewControllers.Count < MaxActionsCount)
            {
                // A new action always starts as a row-colouring action built from a fresh copy of
                // the default settings. The same list is then handed to the new child and to
                // OnAddAction subscribers.
                var newSettings = FillAction.ColoringRowDefaultSettings.ToList();
                this.AddActionViewController(TableAlertActionCodes.ColoringRow, newSettings);
                OnAddAction?.Invoke(new ActionWrapper() { Items = newSettings });
                this.SetEmptyContentVisible(false);
                this.OnValueChanged(null);
            }

            this.SetButtonAddEnable();
        }

        private void ButtonViewController_Click_Add(object sender, EventArgs e)
        {
            this.AddActionViewController();
        }

        private void ButtonViewController_Click_Collapse(object sender, EventArgs e)
        {
            this.IsCollapsed = !this.IsCollapsed;
        }

        /// <summary>
        /// Snapshots each child's current wrapper into a new list, raises the change, then rebuilds
        /// every child. This way the child whose type changed is recreated with the controller
        /// class for its new code.
        /// </summary>
        private void ActionTypeChangedHandler(ActionBaseTemplateViewController vc)
        {
            var newActionsWrapper = new List<ActionWrapper>();
            foreach (var newActionsViewController in this.actionViewControllers)
            {
                newActionsWrapper.Add(newActionsViewController.ActionWrapper);
            }

            this.actions = newActionsWrapper;
            OnValueChanged(null);
            OnPopulate();
        }

        private void ActionTemplateViewController_OnValueChanged(ViewController viewController)
        {
            this.OnValueChanged(null);
        }

        /// <summary>
        /// Drops the child, rebuilds actions in place from the remaining children, then updates the
        /// empty state and the add limit. For example, removing one of 5 children leaves 4 and
        /// re-enables the add button.
        /// </summary>
        private void RemoveActionHandler(ActionBaseTemplateViewController vc)
        {
            this.actionViewControllers.Remove(vc);
            actions.Clear();
            foreach (var actionViewController in this.actionViewControllers)
            {
                actions.Add(actionViewController.ActionWrapper);
            }

            this.OnValueChanged(null);
            this.SetEmptyContentVisible(!this.actionViewControllers.Any());
            this.SetButtonAddEnable();
            // Subscribers receive the removed child's wrapper after the lists are already updated.
            OnRemoveAction?.Invoke(vc.ActionWrapper);
        }

        /// <summary>
        /// Sets the tooltip and the inner text of elements inside the empty-content template,
        /// addressed by ids composed from ElementId. It only has an effect while that template is
        /// present.
        /// </summary>
        private void UpdateEmptyContentText()
        {
            BindedObject.UpdateHtml($"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}{j.ll.걩걙()}{j.ll.걮겓()}",
                HtmlAction.SetTooltip, LocalizationManager.GetString(Constants.Actions_Container_Add_Tooltip));
            BindedObject.UpdateHtml($"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}{j.ll.걩걙()}{j.ll.걮겓()}",
                HtmlAction.SetInnerHtml, LocalizationManager.GetString(j.ll.걮겤()));
            BindedObject.UpdateHtml($"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}{j.ll.걩걙()}{j.ll.걩걇()}",
                HtmlAction.SetInnerHtml, LocalizationManager.GetString(j.ll.걮걦()));
        }

        /// <summary>
        /// Showing the empty content inserts the template at the end of the items container,
        /// attaches the add-link click handler and fills in its texts. Hiding it removes the
        /// element and detaches the handler.
        /// </summary>
        private void SetEmptyContentVisible(bool visible)
        {
            if (visible)
            {
                BindedObject.InsertTemplate(j.ll.걮겶(), $"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}",
                    ElementId + AlertItemsId, HtmlInsertPosition.BeforeEnd);
                BindedObject.AddEventHandler($"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}{j.ll.걩걙()}{j.ll.걮겓()}",
                    j.ll.걺걤(), EmptyContentAdd_Click, true);
                this.UpdateEmptyContentText();
            }
            else
            {
                BindedObject.UpdateHtml($"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}",
                    HtmlAction.RemoveElement, string.Empty);
                BindedObject.RemoveEventHandler($"{ElementId}{j.ll.걩걙()}{j.ll.걮겠()}{j.ll.걩걙()}{j.ll.걮겶()}{j.ll.걩걙()}{j.ll.걮겓()}",
                    j.ll.걺걤(), EmptyContentAdd_Click);
            }
        }

        private void EmptyContentAdd_Click(string id, object args)
        {
            this.AddActionViewController();
        }

        /// <summary>
        /// Only enforces the count limit. It does not take this container's own Enabled state into
        /// account.
        /// </summary>
        private void SetButtonAddEnable()
        {
            buttonViewController_add.Enabled = this.actionViewControllers.Count < MaxActionsCount;
        }

        /// <summary>
        /// Raised after a new child is created, carrying the wrapper around the new settings.
        /// </summary>
        public event Action<ActionWrapper> OnAddAction;

        public event Action<ActionWrapper> OnRemoveAction;
    }
}

namespace 겱
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer.Plugins;
    using TradingPlatform.PresentationLayer.Renderers.Table;

    /// <summary>
    /// Supplies default settings through GetDefaultSettings: a one-item list holding an integer
    /// setting stored under TypeId with the fixed value 11 and the default third argument. Its
    /// constructor passes every argument unchanged to its base class.
    /// </summary>
    internal class DefaultActionTemplateViewController : 겱걿
    {
        public DefaultActionTemplateViewController(IHtmlBindable bindedObject, TableAlertActionCodes code, ActionWrapper actionWrapper, string parentId = null) : base(bindedObject, code, actionWrapper, parentId)
        {

        }

        internal static IList<SettingItem> GetDefaultSettings() 
        {
            return new List<SettingItem>
            {
                    new SettingItemInteger(TypeId, 11, default)
            };
        }
    }
}
