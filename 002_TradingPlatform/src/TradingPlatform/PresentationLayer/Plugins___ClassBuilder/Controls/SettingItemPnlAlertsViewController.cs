/*
 * Edits a list of profit-and-loss alerts held in a setting item as a PnlAlertsContainer.
 * SettingItemPnlAlertsViewController builds one AlertItemPnlViewController row per alert from a
 * cloned container, adds a row on its button click, and drops a row when that row asks to be
 * deleted. Each row edits its own PnlAlertItem and raises ValueChanged. The parent then rebuilds a
 * fresh container from all rows in DelayedEvaluation, writes it back to SettingItem.Value and
 * raises its own change. That new container carries a callback that pushes enabled-state changes
 * back into the matching row's check box, and only the latest container keeps the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder
{
    namespace Controls
    {
        /// <summary>
        /// Setting editor whose button adds an alert row. _pnlAlertControls is the list of live
        /// rows and the source for every value written back to the setting.
        /// </summary>
        class SettingItemPnlAlertsViewController : Itemcontrols.SettingItemButtonViewController
        {
            private const string PnlAlertContainerSuffix = "pnlAlertContainer";
            private const string Column1LabelSuffix = "column1Label";
            private const string Column2LabelSuffix = "column2Label";

            private readonly LabelViewController _column1Label;
            private readonly LabelViewController _column2Label;
            private readonly PnlAlertsContainer _pnlAlertContainer;
            private readonly IList<AlertItemPnlViewController> _pnlAlertControls;
            /// <summary>
            /// The container last written to SettingItem.Value, kept so its enabled-state callback
            /// can be detached when it is replaced.
            /// </summary>
            private PnlAlertsContainer _lastState;

            public SettingItemPnlAlertsViewController(IHtmlBindable bindedObject, SettingItem settingItem, string containerId = null) : base(bindedObject, settingItem, Resources.AlertsLayoutTemplate, containerId)
            {
                _pnlAlertControls = new List<AlertItemPnlViewController>();
                // Rows are built from the result of Clone rather than from SettingItem.Value
                // itself. The setting only receives a container again from DelayedEvaluation.
                _pnlAlertContainer = (((PnlAlertsContainer)this.SettingItem.Value).Clone());
                _column1Label = new LabelViewController(bindedObject, ElementId + Column1LabelSuffix);
                _column2Label = new LabelViewController(bindedObject, ElementId + Column2LabelSuffix);
                Init = false;
            }

            protected override void OnInitialize()
            {
                base.OnInitialize();
                _column1Label?.Initialize();
                _column2Label?.Initialize();
                // One row is created per stored alert, and nothing is written back to the setting
                // at this point.
                foreach (var pnlAlert in _pnlAlertContainer.PnlAlerts)
                {
                    AddPnlAlert(pnlAlert);
                }
            }

            protected override void OnPopulate()
            {
                base.OnPopulate();
                _column1Label?.Populate();
                _column2Label?.Populate();
            }

            public override void Localize()
            {
                base.Localize();
                if(_column1Label!=null)
                    _column1Label.Text = loc._(Resources.Value, null, Resources.General);
                if(_column2Label!=null)
                    _column2Label.Text = loc._(Resources.Currency, null, Resources.General);
            }

            public override void Dispose()
            {
                base.Dispose();
                _column1Label?.Dispose();
                _column2Label?.Dispose();
                // RemovePnlAlert only unhooks and disposes a row and leaves the list alone, so it
                // can be called inside this foreach. The list is cleared once afterwards.
                foreach (var pnlAlert in _pnlAlertControls)
                {
                    RemovePnlAlert(pnlAlert);
                }

                _pnlAlertControls.Clear();
            }
            protected override void OnButtonClick(object sender, EventArgs e)
            {
                base.OnButtonClick(sender, e);
                // The row is created after the setting has been populated, so it is populated
                // right away. The enlarged list is then written back to the setting.
                AddPnlAlert(NewPnlAlertItem()).Populate();
                DelayedEvaluation();
            }

            /// <summary>
            /// Hooked to each row's ValueChanged, not to a delete action, so any edit in a row
            /// rebuilds and stores the whole container.
            /// </summary>
            private void OnPnlItemDelete_Click(ViewController sender)
            {
                DelayedEvaluation();
            }

            /// <summary>
            /// Called through the row's DeleteClick event. The row is taken out of the list first
            /// so the rebuilt container no longer includes it.
            /// </summary>
            private void OnRemovePnlAlert(AlertItemPnlViewController alertItemPnl)
            {
                _pnlAlertControls.Remove(alertItemPnl);
                RemovePnlAlert(alertItemPnl);
                DelayedEvaluation();
            }

            private AlertItemPnlViewController AddPnlAlert(PnlAlertItem alertItem)
            {
                // A null item adds nothing and returns null, so a caller that chains Populate on
                // the result must pass a real item.
                if (alertItem == null)
                    return null;
                // Every row uses the same container id, ElementId plus the AlertItemsTemplate
                // resource.
                var newPnlViewCont = new AlertItemPnlViewController(this.BindedObject, alertItem, ElementId + Resources.AlertItemsTemplate);
                newPnlViewCont.SetDelete(OnRemovePnlAlert);
                newPnlViewCont.ValueChanged += OnPnlItemDelete_Click;
                newPnlViewCont.Initialize();
                _pnlAlertControls.Add(newPnlViewCont);
                return newPnlViewCont;
            }

            private PnlAlertItem NewPnlAlertItem()
            {
                return new PnlAlertItem();
            }

            /// <summary>
            /// Reverses both subscriptions made in AddPnlAlert before disposing the row, and
            /// disposing also removes the row's HTML element.
            /// </summary>
            private void RemovePnlAlert(AlertItemPnlViewController alertItemPnl)
            {
                alertItemPnl.RemoveDelete(OnRemovePnlAlert);
                alertItemPnl.ValueChanged -= OnPnlItemDelete_Click;
                alertItemPnl.Dispose();
            }

            /// <summary>
            /// Rebuilds the value from the rows in list order. With no rows an empty array is
            /// stored, never null. Each stored item is a new PnlAlertItem constructed from the
            /// row's AlertItem, and ToArray runs the Select at once, so the array reflects the rows
            /// at this moment.
            /// </summary>
            private void DelayedEvaluation()
            {
                IEnumerable<PnlAlertItem> alertsValues;
                if (_pnlAlertControls.Count <= 0)
                {
                    var list = new List<PnlAlertItem>();
                    alertsValues = list;
                }
                else
                {
                    alertsValues = _pnlAlertControls.Select(c => new PnlAlertItem(c.AlertItem));
                }

                // Clears the callback on the previous container so a replaced container can no
                // longer reach the rows.
                if(_lastState!=null)
                    _lastState.OnAlertEnabilityChanged = null;
                _lastState = new PnlAlertsContainer
                {
                    PnlAlerts = alertsValues.ToArray(),
                    OnAlertEnabilityChanged = OnAlertEnabilityChanged
                };

                this.SettingItem.Value = _lastState;
                OnValueChanged(this);
            }

            /// <summary>
            /// Set as the container's callback. It finds rows whose AlertItem Equals the given
            /// alert and updates the check box only where the checked state differs, so a repeated
            /// call with the same state changes nothing.
            /// </summary>
            private void OnAlertEnabilityChanged(PnlAlertItem alert)
            {
                foreach (var alertItemPnlViewController in _pnlAlertControls)
                {
                    if (alertItemPnlViewController.AlertItem.Equals(alert) && alertItemPnlViewController.AlertItem.IsChecked != alert.IsChecked)
                    {
                        alertItemPnlViewController.SetChecked(alert.IsChecked);
                    }
                }
            }
        }

        /// <summary>
        /// One alert row made of an enable check box, a symbol lookup, a profit/loss switch, a
        /// target amount and a delete button. The sign of AlertItem.TargetValue stores the
        /// direction, and the numeric box shows only its magnitude.
        /// </summary>
        class AlertItemPnlViewController : TemplateViewController
        {
            public PnlAlertItem AlertItem { get; private set; }
            private const string AlertItemSuffix = "alertItem";

            /// <summary>
            /// The integer values are the sign multipliers used in Update and also the values of
            /// the radio button items.
            /// </summary>
            private enum ProfitPnl
            {
                Loss = -1,
                Profit = 1
            }

            private ProfitPnl _destination;
            /// <summary>
            /// Private event raised by the delete button. The parent attaches and detaches its
            /// handler through SetDelete and RemoveDelete.
            /// </summary>
            private event Action<AlertItemPnlViewController> DeleteClick;

            public void SetDelete(Action<AlertItemPnlViewController> del)
            {
                DeleteClick += del;
            }

            public void RemoveDelete(Action<AlertItemPnlViewController> del)
            {
                DeleteClick -= del;
            }

            private readonly CheckBoxViewController _enabledCheckbox;
            private readonly SymbolLookupViewController _lookupViewController;
            private readonly NumericViewController _alertTargetViewController;
            private readonly ButtonViewController _buttonViewController;
            private readonly RadioButtonSwitcherViewController _radioButtonViewController;

            public AlertItemPnlViewController(IHtmlBindable bindedObject, PnlAlertItem alertItem, string containerId = null) : base(bindedObject, Resources.AlertItemTemplate, containerId)
            {
                this.AlertItem = alertItem;
                _enabledCheckbox = new CheckBoxViewController(bindedObject, ElementId + Resources.SettingItemCheckBox);
                _lookupViewController = new SymbolLookupViewController( bindedObject,ElementId + Resources.SettingItemGenericLookupTemplate);
                _radioButtonViewController = new RadioButtonSwitcherViewController(bindedObject, ElementId + Resources.SettingItemRadioButtonHorizontalTemplate);
                _alertTargetViewController = new NumericViewController(bindedObject, ElementId + Resources.SettingItemNumeric);
                _buttonViewController = new ButtonViewController(bindedObject, ElementId + Resources.SettingItemButtonGenericTemplate);
                // Zero and positive targets count as Profit and negative ones as Loss; for
                // example, a TargetValue of -25 starts on Loss.
                _destination = AlertItem.TargetValue >= 0 ? ProfitPnl.Profit : ProfitPnl.Loss;
            }

            protected override void OnInitialize()
            {
                base.OnInitialize();
                _enabledCheckbox?.Initialize();
                _lookupViewController?.Initialize();
                _alertTargetViewController?.Initialize();
                _buttonViewController?.Initialize();
                _radioButtonViewController?.Initialize();
                // Items are assigned after the switcher is initialized. HasItem picks the item
                // whose value matches _destination, or null if none does.
                _radioButtonViewController.Items = new List<SelectItem> { new SelectItem(Resources.Profit, (int)ProfitPnl.Profit), new SelectItem(Resources.Loss, (int)ProfitPnl.Loss) };
                _radioButtonViewController.SelectedItem = _radioButtonViewController.Items.FirstOrDefault(HasItem);
                _enabledCheckbox.Checked = AlertItem.IsChecked;
                if (AlertItem.Symbol != null)
                {
                    // A symbol in the Fake state is swapped for the one Core.Instance.GetSymbol
                    // returns for its info, and the swapped symbol is written back into AlertItem
                    // before it is shown.
                    if(AlertItem.Symbol.State==BusinessObjectState.Fake)
                        AlertItem.Symbol = Core.Instance.GetSymbol(AlertItem.Symbol.CreateInfo());
                    _lookupViewController.SelectedSymbol = AlertItem.Symbol;
                }
                _alertTargetViewController.Increment= (decimal)AlertItem.Increment;
                // The lowest value is one increment, so with an increment of 0.01 the minimum is
                // 0.01.
                _alertTargetViewController.Minimum = (decimal)AlertItem.Increment;
                _alertTargetViewController.DecimalPlaces = AlertItem.Precision;
                // Only the magnitude is shown: -25 appears as 25 with Loss selected.
                _alertTargetViewController.Value = (decimal)Math.Abs(AlertItem.TargetValue);
            }

            protected override void OnPopulate()
            {
                base.OnPopulate();
                _enabledCheckbox?.Populate();
                _lookupViewController?.Populate();
                _radioButtonViewController?.Populate();
                _alertTargetViewController?.Populate();
                _buttonViewController?.Populate();
                
            }

            protected override void SubscribeEvents()
            {
                base.SubscribeEvents();
                _enabledCheckbox.ValueChanged += OnCheckChanged;
                _lookupViewController.ValueChanged += OnLookupValueChanged;
                _radioButtonViewController.ValueChanged += OnRadioButtonValueChanged;
                _alertTargetViewController.ValueChanged += OnAlertValueChanged;
                _buttonViewController.Click += OnButtonClick;
            }

            protected override void UnsubscribeEvents()
            {
                base.UnsubscribeEvents();
                _enabledCheckbox.ValueChanged -= OnCheckChanged;
                _lookupViewController.ValueChanged -= OnLookupValueChanged;
                _radioButtonViewController.ValueChanged -= OnRadioButtonValueChanged;
                _alertTargetViewController.ValueChanged -= OnAlertValueChanged;
                _buttonViewController.Click -= OnButtonClick;
            }

            public override void Dispose()
            {
                base.Dispose();
                _enabledCheckbox?.Dispose();
                _lookupViewController?.Dispose();
                _alertTargetViewController?.Dispose();
                _buttonViewController?.Dispose();
                // Besides disposing the child controls, removes the row's element from the HTML.
                BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, null);
            }

            private void OnButtonClick(object sender, EventArgs e)
            {
                DeleteClick?.Invoke(this);
            }

            /// <summary>
            /// Casts the selected item's value to ProfitPnl and reapplies the sign to the stored
            /// target. A selection without an int value changes nothing.
            /// </summary>
            private void OnRadioButtonValueChanged(ViewController sender)
            {
                if (_radioButtonViewController.SelectedItem?.Value is int index)
                {
                    _destination = (ProfitPnl)index;
                    Update();
                    OnValueChanged(this);
                }
            }

            private void OnAlertValueChanged(ViewController sender)
            {
                Update();
                OnValueChanged(this);
            }
            

            private void OnLookupValueChanged(ViewController sender)
            {
                // Copies the picked symbol into the alert. When the symbol has a quoting currency,
                // its minimum change and precision become the row's step, minimum and decimal
                // places. The current target value is not recalculated here.
                AlertItem.Symbol = _lookupViewController.SelectedSymbol;
                if (AlertItem.Symbol.QuotingCurrency!=null)
                {
                    AlertItem.Increment = AlertItem.Symbol.QuotingCurrency.MinimumChange;
                    AlertItem.Precision = AlertItem.Symbol.QuotingCurrency.Precision;
                    _alertTargetViewController.Increment = (decimal)AlertItem.Increment;
                    _alertTargetViewController.Minimum = (decimal)AlertItem.Increment;
                    _alertTargetViewController.DecimalPlaces = AlertItem.Precision;
                }
                OnValueChanged(this);
            }

            private void OnCheckChanged(ViewController sender)
            {
                AlertItem.IsChecked = _enabledCheckbox.Checked;
                OnValueChanged(this);
            }

            /// <summary>
            /// The signed target is the magnitude times the direction: 25 with Loss gives 25 × -1 =
            /// -25.
            /// </summary>
            private void Update()
            {
                AlertItem.TargetValue = (double)_alertTargetViewController.Value * (int)_destination;
            }
            /// <summary>
            /// Used by the parent to mirror an enabled-state change. The check box is set between
            /// SuspendEventsEnabled true and false, and AlertItem.IsChecked is not changed here.
            /// </summary>
            internal void SetChecked(bool isChecked)
            {
                SuspendEventsEnabled = true;
                _enabledCheckbox.Checked = isChecked;
                SuspendEventsEnabled = false;
            }

            /// <summary>
            /// Compares the item's value with the int of _destination, so Profit matches the item
            /// built with value 1.
            /// </summary>
            private bool HasItem(SelectItem item)
            {
                return item.Value.Equals((int)_destination);
            }
        }
    }
}
