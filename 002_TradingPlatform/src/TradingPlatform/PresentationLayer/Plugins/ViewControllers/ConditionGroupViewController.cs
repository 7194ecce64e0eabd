/*
 * Shows one group of condition rows bound to a ConditionGroup model and keeps the two in step.
 * Populating clears the HTML container and builds one ConditionItemViewController per model item.
 * The add button appends a new item to both the model and the controller list, and a row's remove
 * request takes it out of both. When the last row goes, the group raises RemoveRequested, removes
 * its own element and disposes itself. ConditionControllerType decides whether the first row is
 * styled and labelled as the IF row or as an OR row, and rows are capped at MaxConditionItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class ConditionGroupViewController : TemplateViewController
    {
        /// <summary>
        /// The model whose ConditionItems list this controller adds to and removes from directly.
        /// </summary>
        public ConditionGroup conditionGroup;

        private const string CONDITION_GROUP = "conditionGroup";
        private const string ADD = "add";
        private const string CONDITION_ITEMS = "conditionItems";
        private const string FORM_ITEM_READONLY = "formItem";
        private const string IF = "if";
        private const string OR = "or";
        private const string IF_READONLY = "IF";
        private const string OR_IF_READONLY = "OR if";

        /// <summary>
        /// Caps rows per group. With 20 rows, an add click adds nothing and only disables the
        /// button.
        /// </summary>
        private const int MaxConditionItems = 20;
        private ButtonViewController buttonViewController;
        /// <summary>
        /// Kept in the same order as conditionGroup.ConditionItems, because rows are added to and
        /// removed from both lists together. The first entry is the row that UpdateReadonlyLabels
        /// restyles.
        /// </summary>
        private List<ConditionItemViewController> conditionItemViewControllers;

        /// <summary>
        /// Raised when the last row is removed, before the group removes its element and disposes
        /// itself.
        /// </summary>
        public event Action<ConditionGroupViewController> RemoveRequested; 

        private ConditionControllerType conditionControllerType;
        public ConditionControllerType ConditionControllerType
        {
            get { return conditionControllerType; }
            set
            {
                conditionControllerType = value;
                // Labels are applied again as soon as the type changes, so switching the type on a
                // populated group restyles its first row at once.
                UpdateReadonlyLabels();
            }
        }

        private List<ColumnBaseInformation> columns;
        private Hashtable _tableDictionary;
        
        public ConditionGroupViewController(IHtmlBindable bindedObject, ConditionGroup conditionGroup,
            List<ColumnBaseInformation> columns, Hashtable TableDictionary, string parentId = null) : base(bindedObject,
            CONDITION_GROUP, parentId)
        {
            this.columns = columns;
            this._tableDictionary = TableDictionary;

            // The button's element id is the group's element id plus "add", so each group gets its
            // own button id.
            this.buttonViewController = new ButtonViewController(BindedObject, ElementId + ADD);
            this.conditionGroup = conditionGroup;
            this.columns = columns;
            this.conditionItemViewControllers = new List<ConditionItemViewController>();
        }
        
        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.buttonViewController.Initialize();
            this.buttonViewController.Click += OnAddConditionItem;

            this.Localize();
        }

        public override void Localize()
        {
            base.Localize();

            // The tooltip is a localized format string filled with a second localized string, and
            // it is rebuilt on each Localize call.
            this.buttonViewController.Tooltip = string.Format(loc._(j.ll.걮걪()), loc._(j.ll.걮걹()));
        }

        protected override void UpdateEnability()
        {
            // Child controls follow the group's Enabled value before the base update runs.
            this.buttonViewController.Enabled = Enabled;

            foreach(ConditionItemViewController viewController in this.conditionItemViewControllers)
            {
                viewController.Enabled = Enabled;
            }

            base.UpdateEnability();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // The container and the row controllers are emptied before every row is rebuilt from the
            // model. Without this, a repeated populate would count each row twice.
            BindedObject.UpdateHtml(ElementId + CONDITION_ITEMS, HtmlAction.SetInnerHtml, string.Empty);
            this.conditionItemViewControllers.Clear();

            this.buttonViewController.Populate();
            
            foreach (ConditionItem item in this.conditionGroup.ConditionItems)
            {
                AddConditionItem(item);
            }
        }

        public override void Dispose()
        {
            buttonViewController.Click -= OnAddConditionItem;
            buttonViewController.Dispose();
            
            base.Dispose();
        }
        
        #region Handlers

        private void OnAddConditionItem(object sender, EventArgs e)
        {
            // The limit is checked against the model list. At the limit nothing is added, and only
            // the button state below is refreshed.
            if (this.conditionGroup.ConditionItems.Count < MaxConditionItems)
            {
                ConditionItem item = new();
                // New rows start on the first column. First throws on an empty list, so at least
                // one column must be supplied.
                item.Column = this.columns.First();
                
                // The row controller is built and populated before the item joins the model. The
                // change is then reported and labels are applied again, so the new row gets the
                // shared label.
                AddConditionItem(item);
                
                this.conditionGroup.ConditionItems.Add(item);

                this.OnValueChanged(null);
                UpdateReadonlyLabels();
            }

            UpdateAddButtonState();
        }

        private void AddConditionItem(ConditionItem conditionItem)
        {
            // Rows render into the group's conditionItems container. The two handlers are each
            // row's only link back to this group.
            ConditionItemViewController controller = new ConditionItemViewController(BindedObject, conditionItem, this.columns,_tableDictionary, ElementId + CONDITION_ITEMS);
            controller.RemoveRequested += OnRemove;
            controller.ValueChanged += OnValueChanged;
            controller.Initialize();
            controller.Populate();

            this.conditionItemViewControllers.Add(controller);
        }

        private void OnRemove(object o)
        {
            // The sender must be a row controller created by AddConditionItem, or the cast throws.
            ConditionItemViewController controller = (ConditionItemViewController) o;
            this.conditionGroup.ConditionItems.Remove(controller.conditionItem);
            this.conditionItemViewControllers.Remove(controller);
            
            // remove whole group if there are no items
            if (this.conditionGroup.ConditionItems.Count == 0)
            {
                // Listeners are notified before the element is removed and the controller is
                // disposed.
                this.RemoveRequested?.Invoke(this);
                this.BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);
                
                Dispose();
            }
            else
            {
                UpdateReadonlyLabels();
            }

            UpdateAddButtonState();
        }

        private void UpdateReadonlyLabels()
        {
            // With no rows there is nothing to label, so setting the type on an empty group does
            // nothing.
            if (!this.conditionItemViewControllers.Any())
            {
                return;
            }
            
            // Every row first gets the same shared label, so a row that moved up after a removal
            // drops its IF or OR label. Only the first row is then given a special label.
            conditionItemViewControllers.ForEach(v => v.Label = j.ll.걮걹());
            
            // In the IF group, the first row loses the read-only class and gets the IF class
            // and label. In any other group, it gets the read-only class and the OR label.
            if (this.ConditionControllerType == ConditionControllerType.IF)
            {
                BindedObject.UpdateHtml(
                    this.conditionItemViewControllers.First().ID ?? "", 
                    HtmlAction.RemoveClass,
                    FORM_ITEM_READONLY);
                
                BindedObject.UpdateHtml(
                    this.conditionItemViewControllers.First().ID ?? "", 
                    HtmlAction.AddClass,
                    IF_READONLY);
            
                this.conditionItemViewControllers.First().Label = IF;
                
                return;
            }

            BindedObject.UpdateHtml(
                this.conditionItemViewControllers.First().ID  ?? "", 
                HtmlAction.AddClass,
                FORM_ITEM_READONLY);

            BindedObject.UpdateHtml(
                this.conditionItemViewControllers.First().ID ?? "",
                HtmlAction.RemoveClass,
                IF_READONLY);

            // In a non-IF group the first row is marked read-only and labelled "or".
            this.conditionItemViewControllers.First().Label = OR;
        }

        private void UpdateAddButtonState()
        {
            // Uses the controller count, which matches the model while both lists change together.
            // For example, 19 rows keep the button enabled and 20 disable it.
            buttonViewController.Enabled = conditionItemViewControllers.Count < MaxConditionItems;
        }
        
        private void OnValueChanged(ViewController viewController)
        {
            // Changes from rows and from the add button are passed on with a null argument, so
            // listeners learn that the group changed but not which row changed.
            base.OnValueChanged(null);
        }
        #endregion
    }
}
