/*
 * Edits a time-in-trade setting as a table of rows, one SettingItemTimeInTradeViewController per
 * item, under three localized column headers. Rows are built from the stored container on
 * initialize, added by the add button and removed when a row raises StateChanged. Every add,
 * removal or row edit goes through UpdateValue, which builds a new TimeInTradeContainer from the
 * rows and assigns it to SettingItem.Value. The published container calls settingsChanged when an
 * item's enabled state changes, and that pushes the state to the matching row's checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using SettingItems;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    internal class SettingItemSessionViewController : SettingItemListViewController
    {
        private const string SessionContainer = "timeInTradeContainer";
        private const string Column1 = "column1Label";
        private const string Column2 = "column2Label";
        private const string Column3 = "column3Label";
        private readonly LabelViewController column1;
        private readonly LabelViewController column2;
        private readonly LabelViewController column3;
        /// <summary>
        /// Rows in display order; UpdateValue reads their items in this order, so the published
        /// array follows the list.
        /// </summary>
        private readonly IList<SettingItemTimeInTradeViewController> rows;
        /// <summary>
        /// The container most recently published by UpdateValue; kept so its callback can be
        /// detached when it is replaced.
        /// </summary>
        private TimeInTradeContainer TimeInTrade;

        public SettingItemSessionViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, SessionContainer, parentId)
        {
            rows = new List<SettingItemTimeInTradeViewController>();
            column1 = new LabelViewController(bindedObject, ElementId + Column1);
            column2 = new LabelViewController(bindedObject, ElementId + Column2);
            column3 = new LabelViewController(bindedObject, ElementId + Column3);
            DockingStateSensitive = false;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            column3?.Initialize();
            column1?.Initialize();
            column2?.Initialize();
            // Rows are built over the items of the container returned by Clone(), not over the
            // SettingItem.Value object itself; CreateReminder skips null items. Nothing is
            // published here, so SettingItem.Value stays as it was until the first edit.
            foreach (var item in ((TimeInTradeContainer)SettingItem.Value).Clone().TimeInTradeItems)
                this.CreateReminder(item);
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            column3?.Populate();
            column1?.Populate();
            column2?.Populate();
        }

        public override void Localize()
        {
            base.Localize();
            if (column1 != null)
                column1.Text = loc._("Session/Symbol");
            if (column2 != null)
                column2.Text = loc._("P/L Direction");
            if (column3 != null)
                column3.Text = loc._("Time");
        }

        public override void Dispose()
        {
            base.Dispose();
            column3?.Dispose();
            column1?.Dispose();
            column2?.Dispose();
            // Each row is unhooked and disposed before the list is cleared, so no row keeps
            // calling back into this controller.
            foreach (var t in rows)
                this.DisposeViewController(t);
            rows.Clear();
        }

        protected override void OnAddClick(object sender, EventArgs e)
        {
            // A row added after initialization has to be populated here; UpdateValue then
            // publishes a container with the new default item appended at the end.
            this.CreateReminder(this.NewItem()).Populate();
            this.UpdateValue();
        }

        private void Reminder_StateChanged(SettingItemTimeInTradeViewController viewController)
        {
            // Raised by a row's button; the row leaves the list before disposal, so UpdateValue no
            // longer includes its item.
            rows.Remove(viewController);
            this.DisposeViewController(viewController);
            this.UpdateValue();
        }

        private void Reminder_ValueChanged(ViewController sender) => this.UpdateValue();

        private void settingsChanged(TimeInTradeItem a)
        {
            // Finds rows whose item Equals the changed one but shows a different IsChecked, and
            // sets their checkbox through SetIsChecked, which leaves the row's item untouched.
            foreach (SettingItemTimeInTradeViewController row in rows)
            {
                if (row.TimeInTradeItem.Equals(a) && row.TimeInTradeItem.IsChecked != a.IsChecked)
                    row.SetIsChecked(a.IsChecked);
            }
        }

        private TimeInTradeItem NewItem() => new TimeInTradeItem();

        private SettingItemTimeInTradeViewController CreateReminder(
          TimeInTradeItem value)
        {
            if (value == null)
                return null;
            // Each row takes an element id under this controller's "timeInTradeItems" container.
            SettingItemTimeInTradeViewController viewController = new SettingItemTimeInTradeViewController(this.BindedObject, value, this.ElementId + "timeInTradeItems");
            viewController.StateChanged += new Action<SettingItemTimeInTradeViewController>(this.Reminder_StateChanged);
            viewController.ValueChanged += new ViewControllerValueChangedHandler(this.Reminder_ValueChanged);
            viewController.Initialize();
            this.rows.Add(viewController);
            return viewController;
        }

        private void DisposeViewController(SettingItemTimeInTradeViewController viewController)
        {
            viewController.StateChanged -= new Action<SettingItemTimeInTradeViewController>(this.Reminder_StateChanged);
            viewController.ValueChanged -= new ViewControllerValueChangedHandler(this.Reminder_ValueChanged);
            viewController.Dispose();
        }

        private void UpdateValue()
        {
            // Each row's item is passed to the TimeInTradeItem constructor, so the container gets
            // new item objects rather than the rows' own instances; with no rows it gets an empty
            // array.
            IEnumerable<TimeInTradeItem> timeInTradeItems = this.rows.Count > 0 ? this.rows.Select<SettingItemTimeInTradeViewController, TimeInTradeItem>(x => new TimeInTradeItem(x.TimeInTradeItem)) : new List<TimeInTradeItem>();
            // Clearing the old container's callback stops it from calling settingsChanged once it
            // has been replaced.
            if (this.TimeInTrade != null)
                this.TimeInTrade.OnItemEnabilityChanged = null;
            this.TimeInTrade = new TimeInTradeContainer()
            {
                TimeInTradeItems = timeInTradeItems.ToArray<TimeInTradeItem>(),
                OnItemEnabilityChanged = new Action<TimeInTradeItem>(this.settingsChanged)
            };
            this.SettingItem.Value = this.TimeInTrade;
            this.OnValueChanged(this);
        }
    }
}
