/*
 * Edits one TimeInTradeItem as a table row made of a checkbox, a symbol lookup, a P/L direction
 * dropdown, a seconds counter and a remove button. Initialization copies the item's fields into
 * the child controls. Each change handler writes back into the same item object and raises
 * ValueChanged, which the owning list handles by republishing its value. Changes to symbol,
 * direction or seconds also set NeedTimeResetToNow, while checkbox changes do not. The button only
 * raises StateChanged, so removal and disposal are up to the listener.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    internal class SettingItemTimeInTradeViewController : TemplateViewController
    {
        private const string ItemTemplate = "timeInTradeItem";
        private readonly CheckBoxViewController checkBox;
        private readonly SymbolLookupViewController symbolLookup;
        private readonly NumericViewController numericViewController;
        private readonly DropDownViewController dropBox;
        private readonly ButtonViewController buttonViewController;

        public event Action<SettingItemTimeInTradeViewController> StateChanged;

        /// <summary>
        /// The item edited in place; the instance passed to the constructor is the one the handlers
        /// change.
        /// </summary>
        public TimeInTradeItem TimeInTradeItem { get; private set; }

        public SettingItemTimeInTradeViewController(
          IHtmlBindable bindedObject,
          TimeInTradeItem item,
          string parentId = null)
          : base(bindedObject, ItemTemplate, parentId)
        {
            this.TimeInTradeItem = item;
            // Child element ids are ElementId plus suffix constants defined on other setting
            // controllers, so they must match the ids in the "timeInTradeItem" template.
            this.checkBox = new CheckBoxViewController(bindedObject, this.ElementId + SettingItemAlertDataViewController.CheckBox);
            this.symbolLookup = new SymbolLookupViewController(bindedObject, this.ElementId + SettingItemSymbolViewController.symbolLookupExtendedCombo);
            this.numericViewController = new NumericViewController(bindedObject, this.ElementId + SettingItemSessionOptionsViewController.numericViewController);
            this.dropBox = new DropDownViewController(bindedObject, this.ElementId + SettingItemAlertDataViewController.DropBox);
            this.buttonViewController = new ButtonViewController(bindedObject, this.ElementId + SettingItemOAuthViewController.OAuthButton);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.checkBox?.Initialize();
            (this.checkBox).Checked = this.TimeInTradeItem.IsChecked;
            this.symbolLookup?.Initialize();
            if (this.TimeInTradeItem.Symbol != null)
            {
                // A symbol in Short state is replaced on the item by the symbol Core returns for
                // its CreateInfo() before the lookup shows it.
                if (this.TimeInTradeItem.Symbol.State == BusinessObjectState.Short)
                    this.TimeInTradeItem.Symbol = Core.Instance.GetSymbol(this.TimeInTradeItem.Symbol.CreateInfo());
                this.symbolLookup.SelectedSymbol = this.TimeInTradeItem.Symbol;
            }
            this.dropBox?.Initialize();
            // DropBox_ValueChanged casts the item values 0, 1 and 2 to TimeInTradePlDirection and
            // compares them with (int)PLDirection, so this list has to follow that enum's
            // numbering.
            this.dropBox.Items = new List<ComboItem>()
      {
        new ComboItem("All Orders P/L", 0),
        new ComboItem("Long Orders P/L", 1),
        new ComboItem("Short Orders P/L", 2)
      };
            this.dropBox.SetValue((int)this.TimeInTradeItem.PLDirection);
            this.numericViewController?.Initialize();
            // With a minimum and step of one and no decimals, the counter accepts only whole
            // seconds from one upward.
            this.numericViewController.Value = this.TimeInTradeItem.TimeInSeconds;
            this.numericViewController.Increment = Decimal.One;
            this.numericViewController.Minimum = Decimal.One;
            this.numericViewController.DecimalPlaces = 0;
            this.buttonViewController?.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.checkBox?.Populate();
            this.symbolLookup?.Populate();
            this.numericViewController?.Populate();
            this.dropBox?.Populate();
            this.buttonViewController?.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.checkBox.ValueChanged += new ViewControllerValueChangedHandler(this.CheckBox_ValueChanged);
            this.symbolLookup.ValueChanged += new ViewControllerValueChangedHandler(this.SymbolLookup_ValueChanged);
            this.dropBox.ValueChanged += new ViewControllerValueChangedHandler(this.DropBox_ValueChanged);
            this.numericViewController.ValueChanged += new ViewControllerValueChangedHandler(this.NumericViewController_ValueChanged);
            this.buttonViewController.Click += new EventHandler(this.ButtonViewController_Click);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            // Each handler is removed with a new delegate for the same method and target, which
            // equals the one added in SubscribeEvents.
            this.checkBox.ValueChanged -= new ViewControllerValueChangedHandler(this.CheckBox_ValueChanged);
            this.symbolLookup.ValueChanged -= new ViewControllerValueChangedHandler(this.SymbolLookup_ValueChanged);
            this.dropBox.ValueChanged -= new ViewControllerValueChangedHandler(this.DropBox_ValueChanged);
            this.numericViewController.ValueChanged -= new ViewControllerValueChangedHandler(this.NumericViewController_ValueChanged);
            this.buttonViewController.Click -= new EventHandler(this.ButtonViewController_Click);
        }

        public override void Dispose()
        {
            base.Dispose();
            this.checkBox?.Dispose();
            this.symbolLookup?.Dispose();
            this.numericViewController?.Dispose();
            this.buttonViewController?.Dispose();
            this.dropBox?.Dispose();
            // After the child controllers are disposed, the row's own element is removed from the
            // page.
            BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement);
        }

        private void DropBox_ValueChanged(ViewController sender)
        {
            // With no selection or a non-int value the item stays unchanged. Choosing "Short
            // Orders P/L" while (int)PLDirection is 0 gives 2, which is stored and flags the time
            // reset.
            var value = this.dropBox.SelectedItem?.Value as int?;
            if (value == null)
                return;
            int num = value.Value;
            int plDirection = (int)this.TimeInTradeItem.PLDirection;
            if (num == plDirection)
                return;
            this.TimeInTradeItem.PLDirection = (TimeInTradePlDirection)num;
            this.TimeInTradeItem.NeedTimeResetToNow = true;
            this.OnValueChanged(this);
        }

        private void ButtonViewController_Click(object sender, EventArgs e)
        {
            this.StateChanged?.Invoke(this);
        }

        private void NumericViewController_ValueChanged(ViewController sender)
        {
            // The decimal value is cast to int, which drops any fraction; an unchanged count
            // returns without raising ValueChanged.
            int num = (int)this.numericViewController.Value;
            if (this.TimeInTradeItem.TimeInSeconds == num)
                return;
            this.TimeInTradeItem.NeedTimeResetToNow = true;
            this.TimeInTradeItem.TimeInSeconds = num;
            this.OnValueChanged(this);
        }

        private void SymbolLookup_ValueChanged(ViewController sender)
        {
            // Compared by reference, so only a different symbol instance counts as a change.
            if (this.symbolLookup.SelectedSymbol == this.TimeInTradeItem.Symbol)
                return;
            this.TimeInTradeItem.NeedTimeResetToNow = true;
            this.TimeInTradeItem.Symbol = this.symbolLookup.SelectedSymbol;
            this.OnValueChanged(this);
        }

        private void CheckBox_ValueChanged(ViewController sender)
        {
            // Unlike the other handlers, this one writes and raises ValueChanged without comparing
            // against the old value and without setting NeedTimeResetToNow.
            this.TimeInTradeItem.IsChecked = this.checkBox.Checked;
            this.OnValueChanged(this);
        }

        /// <summary>
        /// Called by the owning list when the container reports an enabled-state change; the
        /// checkbox is set while SuspendEventsEnabled is true, and the item's IsChecked is not
        /// written here.
        /// </summary>
        internal void SetIsChecked(bool isChecked)
        {
            this.SuspendEventsEnabled = true;
            this.checkBox.Checked = isChecked;
            this.SuspendEventsEnabled = false;
        }
    }
}
