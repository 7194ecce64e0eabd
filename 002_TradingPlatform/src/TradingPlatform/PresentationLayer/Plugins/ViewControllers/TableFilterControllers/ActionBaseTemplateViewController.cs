/*
 * Edits one alert action in a table-filter template: a drop-down picks the action type, a checkbox
 * switches the action's status on or off, and a button removes it. The action's settings live in
 * settingsHolder, which is built from the supplied ActionWrapper and read back out through the
 * ActionWrapper property. The constructor creates the child controllers with ids under this
 * controller's ElementId, OnInitialize wires their handlers, and OnPopulate fills them, so
 * Initialize must run before Populate for the children's changes to reach this controller. Picking
 * another type swaps in that type's default settings and raises ActionTypeChanged, while removing
 * raises OnRemove, deletes the element from the page and disposes the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
    public class ActionBaseTemplateViewController : TemplateViewController
    {
        #region Fields

        /// <summary>
        /// Current settings of the action, looked up by setting identifier. The whole holder is
        /// replaced when the type changes, so keep no reference to an old one.
        /// </summary>
        protected SettingsHolder settingsHolder;

        /// <summary>
        /// Suffixes appended to ElementId with a dot to form the child controls' ids; for example,
        /// an ElementId of "a1" gives "a1.actionType" and "a1.remove".
        /// </summary>
        private const string nameActionType = "actionType";
        private const string actionEnableName = "action_enable";
        private const string nameActionExecutionVariants = "actionExecutionVariants";
        private const string nameRemove = "remove";

        private readonly DropDownViewController dropDownActionTypeController;
        private readonly DropDownViewController dropDownExecutionVariantsController;
        private readonly CheckBoxViewController checkBoxActionEnable;
        private readonly ButtonViewController buttonRemove;
        /// <summary>
        /// Type given at construction. It is readonly, so it keeps that value after the user picks
        /// another type, and both IsCurrentActionType and OnActionTypeChanged compare against it.
        /// </summary>
        private readonly TableAlertActionCodes currentActionTypeCode;

        private bool isColoring;
        private Action<ActionBaseTemplateViewController> actionTypeChanged;
        private Action<ActionBaseTemplateViewController> onRemove;

        #endregion

        #region Properties

        /// <summary>
        /// Builds a new wrapper on every read, with a fresh list of whatever the holder has at that
        /// moment, so a read after a type change returns the new type's defaults.
        /// </summary>
        public ActionWrapper ActionWrapper => new ActionWrapper() { Items = settingsHolder.Values.ToList() };

        public bool IsColoring
        {
            get => isColoring;
            protected set => isColoring = value;
        }

        #endregion

        #region Events

        /// <summary>
        /// Adds the handler without a lock. It reads the current delegate, builds the combined one,
        /// and stores it only if the field still holds what was read, retrying otherwise, so
        /// concurrent subscribers don't overwrite each other.
        /// </summary>
        public event Action<ActionBaseTemplateViewController> ActionTypeChanged
        {
            add
            {
                Action<ActionBaseTemplateViewController> action = actionTypeChanged;
                Action<ActionBaseTemplateViewController> action2;
                do
                {
                    action2 = action;
                    Action<ActionBaseTemplateViewController> value2 = (Action<ActionBaseTemplateViewController>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref actionTypeChanged, value2, action2);
                } while (action != action2);
            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the delegate as it was.
            remove
            {
                Action<ActionBaseTemplateViewController> action = actionTypeChanged;
                Action<ActionBaseTemplateViewController> action2;
                do
                {
                    action2 = action;
                    Action<ActionBaseTemplateViewController> value2 = (Action<ActionBaseTemplateViewController>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref actionTypeChanged, value2, action2);
                } while (action != action2);
            }
        }
        /// <summary>
        /// Same lock-free add and remove as ActionTypeChanged, backing onRemove, which
        /// OnRemoveButtonClick raises.
        /// </summary>
        public event Action<ActionBaseTemplateViewController> OnRemove
        {
            add
            {
                Action<ActionBaseTemplateViewController> action = onRemove;
                Action<ActionBaseTemplateViewController> action2;
                do
                {
                    action2 = action;
                    Action<ActionBaseTemplateViewController> value2 = (Action<ActionBaseTemplateViewController>)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref onRemove, value2, action2);
                } while (action != action2);
            }
            remove
            {
                Action<ActionBaseTemplateViewController> action = onRemove;
                Action<ActionBaseTemplateViewController> action2;
                do
                {
                    action2 = action;
                    Action<ActionBaseTemplateViewController> value2 = (Action<ActionBaseTemplateViewController>)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange(ref onRemove, value2, action2);
                } while (action != action2);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// All four child controllers share this controller's bindable page. They are only created
        /// here and get initialized later in OnInitialize. The incoming settings are wrapped as
        /// given, not reset to defaults.
        /// </summary>
        public ActionBaseTemplateViewController(IHtmlBindable bindedObject, string templateName, TableAlertActionCodes actionType, ActionWrapper actionWrapper, string parentId = null) : base(bindedObject, templateName, parentId)
        {
            this.dropDownActionTypeController = new DropDownViewController(BindedObject, this.ElementId + "." + nameActionType);
            this.dropDownExecutionVariantsController = new DropDownViewController(BindedObject, this.ElementId + "." + nameActionExecutionVariants);
            this.buttonRemove = new ButtonViewController(BindedObject, this.ElementId + "." + nameRemove);
            this.checkBoxActionEnable = new CheckBoxViewController(BindedObject, this.ElementId + "." + actionEnableName);

            currentActionTypeCode = actionType;

            settingsHolder = new SettingsHolder(actionWrapper.Items);
        }

        #endregion
        /// <summary>
        /// Each child is initialized before its handler is attached, so whatever the child changes
        /// during its own setup does not reach these handlers.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.dropDownActionTypeController.Initialize();
            this.dropDownActionTypeController.ValueChanged += new ViewControllerValueChangedHandler(this.OnActionTypeChanged);

            this.checkBoxActionEnable.Initialize();
            this.checkBoxActionEnable.ValueChanged += new ViewControllerValueChangedHandler(this.OnActionEnableChanged);

            this.dropDownExecutionVariantsController.Initialize();
            this.dropDownExecutionVariantsController.ValueChanged += new ViewControllerValueChangedHandler(this.OnExecutionVariantChanged);

            this.buttonRemove.Initialize();
            this.buttonRemove.Click += new EventHandler(this.OnRemoveButtonClick);
        }

        /// <summary>
        /// Called at the end of OnPopulate, so the drop-down already has its items when its label
        /// is localized.
        /// </summary>
        public override void Localize()
        {
            base.Localize();

            this.buttonRemove.Tooltip = loc._("Remove");

            if (this.dropDownActionTypeController != null)
            {
                this.dropDownActionTypeController.Localize(".Label");
                this.dropDownActionTypeController.Tooltip = loc._("Action to be executed.");
            }

            if (this.checkBoxActionEnable != null)
            {
                this.checkBoxActionEnable.Tooltip = loc._("Change the action using this checkbox.");
            }
        }

        /// <summary>
        /// Each child is populated before its values are set. The selected item is the registered
        /// entry whose code equals currentActionTypeCode, or null when the registry lacks that
        /// code. The checkbox is read from the status setting, whose Value must hold a bool for the
        /// cast to succeed.
        /// </summary>
        protected override void OnPopulate()
        {
            base.OnPopulate();

            this.dropDownActionTypeController.Populate();
            this.dropDownActionTypeController.Items = this.GetAvailableActions();
            this.dropDownActionTypeController.SelectedItem = this.dropDownActionTypeController.Items.FirstOrDefault(new Func<ComboItem, bool>(this.IsCurrentActionType));

            this.checkBoxActionEnable.Populate();
            this.checkBoxActionEnable.Checked = (bool)settingsHolder[SettingItemActionStatus.SettingIdentifier].Value;

            this.dropDownExecutionVariantsController.Populate();

            this.Localize();
        }

        /// <summary>
        /// Disposes the drop-downs and the remove button, then the base, which unsubscribes events.
        /// </summary>
        public override void Dispose()
        {
            this.dropDownActionTypeController.Dispose();
            this.dropDownExecutionVariantsController.Dispose();
            this.buttonRemove.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Applies this controller's Enabled to the two drop-downs and the remove button before the
        /// base marks its own main element.
        /// </summary>
        protected override void UpdateEnability()
        {
            this.dropDownActionTypeController.Enabled = this.Enabled;
            this.dropDownExecutionVariantsController.Enabled = this.Enabled;
            this.buttonRemove.Enabled = this.Enabled;

            base.UpdateEnability();
        }

        /// <summary>
        /// Applies Visible to the same children before the base updates this controller's own
        /// element.
        /// </summary>
        protected override void UpdateVisibility()
        {
            this.dropDownActionTypeController.Visible = this.Visible;
            this.dropDownExecutionVariantsController.Visible = this.Visible;
            this.buttonRemove.Visible = this.Visible;

            base.UpdateVisibility();
        }

        #region Private methods

        /// <summary>
        /// One ComboItem per code in ActionsContainerTemplateViewController.RegisteredActions, kept
        /// in the registry's order. The text is the code's description and the value is the code
        /// itself, which IsCurrentActionType and OnActionTypeChanged cast back.
        /// </summary>
        private List<ComboItem> GetAvailableActions()
        {
            var availableActions = new List<ComboItem>();

            foreach (var actionCode in ActionsContainerTemplateViewController.RegisteredActions)
            {
                availableActions.Add(new ComboItem(actionCode.GetDescription(), actionCode));
            }

            return availableActions;
        }

        /// <summary>
        /// Does nothing when the selection equals the construction type. Otherwise it drops the
        /// current settings and builds a holder from the chosen type's defaults. For example, a
        /// controller built as MessageAction that is switched to SoundAction ends up holding
        /// SoundAction.DefaultSettings.
        /// </summary>
        private void OnActionTypeChanged(ViewController viewController)
        {
            var currentSelectedAction = (TableAlertActionCodes)dropDownActionTypeController.SelectedItem.Value;

            if (currentSelectedAction == currentActionTypeCode)
            {
                return;
            }

            switch (currentSelectedAction)
            {
                case TableAlertActionCodes.MessageAction:
                    settingsHolder = new SettingsHolder(MessageAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.TelegramMessageAction:
                    settingsHolder = new SettingsHolder(TelegramMessageAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.SoundAction:
                    settingsHolder = new SettingsHolder(SoundAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.ColoringCellAction:
                    settingsHolder = new SettingsHolder(FillAction.ColoringCellDefaultSettings);
                    break;
                case TableAlertActionCodes.ColoringRow:
                    settingsHolder = new SettingsHolder(FillAction.ColoringRowDefaultSettings);
                    break;
                case TableAlertActionCodes.CancelAllOrdersAction:
                    settingsHolder = new SettingsHolder(CancelAllOrdersAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CloseAllPositions:
                    settingsHolder = new SettingsHolder(CloseAllPositionsAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.ClosePositionBySymbol:
                    settingsHolder = new SettingsHolder(ClosePositionBySymbolAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.Flatten:
                    settingsHolder = new SettingsHolder(FlattenAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CancelBuyOrdersAction:
                    settingsHolder = new SettingsHolder(CancelBuyOrdersAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CancelSellOrdersAction:
                    settingsHolder = new SettingsHolder(CancelSellOrdersAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CancelLimitOrdersAction:
                    settingsHolder = new SettingsHolder(CancelLimitOrdersAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CancelStopOrdersAction:
                    settingsHolder = new SettingsHolder(CancelStopOrdersAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CloseNegativePositionsAction:
                    settingsHolder = new SettingsHolder(CloseNegativePositionsAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.ClosePositivePositionsAction:
                    settingsHolder = new SettingsHolder(ClosePositivePositionAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CloseLongPositionsAction:
                    settingsHolder = new SettingsHolder(CloseLongPositionsAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.CloseShortPositionsAction:
                    settingsHolder = new SettingsHolder(CloseShortPositionAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.PlaceOrderAction:
                    settingsHolder = new SettingsHolder(PlaceOrderRequestAction.DefaultSettings);
                    break;
                case TableAlertActionCodes.PlaceBuyMarkerOrder:
                    settingsHolder = new SettingsHolder(걤.걤갽.DefaultSettings);
                    break;
                case TableAlertActionCodes.PlaceSellMarkerOrder:
                    settingsHolder = new SettingsHolder(PlaceSellOrderAction.DefaultSettings);
                    break;
                // Any code not listed here sets the holder to null before the event is raised.
                default:
                    settingsHolder = null;
                    break;
            }

            // Raised after the holder is replaced, so handlers that read ActionWrapper already see
            // the new type's defaults.
            this.actionTypeChanged?.Invoke(this);
        }

        private void OnExecutionVariantChanged(ViewController vc)
        {
        }

        /// <summary>
        /// Writes the checkbox state into the status setting, so later ActionWrapper snapshots
        /// carry it. OnValueChanged with null reports this controller, validates it and raises
        /// ValueChanged unless events are suspended.
        /// </summary>
        private void OnActionEnableChanged(ViewController viewController)
        {
            settingsHolder[SettingItemActionStatus.SettingIdentifier].Value = checkBoxActionEnable.Checked;

            this.UpdateEnability();
            base.OnValueChanged(null);
        }

        /// <summary>
        /// Listeners hear OnRemove first, while the controller is still intact. Then the page
        /// element is removed and the controller disposed, so it must not be used afterwards.
        /// </summary>
        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            this.onRemove?.Invoke(this);

            BindedObject.UpdateHtml(this.ElementId, HtmlAction.RemoveElement, string.Empty);
            this.Dispose();
        }

        /// <summary>
        /// Predicate for FirstOrDefault in OnPopulate. Each item's Value must be a
        /// TableAlertActionCodes, as GetAvailableActions stores it.
        /// </summary>
        private bool IsCurrentActionType(ComboItem comboItem)
        {
            return (TableAlertActionCodes)comboItem.Value == currentActionTypeCode;
        }
        #endregion
    }
}
