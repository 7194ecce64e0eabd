/*
 * Keeps one row controller per expression item in the rows map and keeps that map in step with the
 * ExpressionListBuilder. Initialize builds a row for each existing expression, and Populate fills
 * the buttons and every row. The add button puts a new item into the builder and a populated row
 * on the page. A row's removal request, once confirmed, takes the item out of both. Listeners
 * added through the Subscribe methods hear of added and removed items and of a request to drop the
 * whole list. Dispose removes every row, disposes the buttons and then takes the list's element
 * off the page.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.ExpressionControllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using 걼;
    using ExpressionListBuilder=걼.ExpressionListItem;
    /// <summary>
    /// Shows one expression list of a condition block: a row per expression, a button that adds an
    /// expression and, for lists after the first, a button that removes the whole list. Rows are
    /// removed when their expression asks to be (after a confirmation when ShowRemoveConfirmation).
    /// </summary>
    internal class ExpressionListViewController : TemplateViewController
    {
        private const string ROW_TEMPLATE_NAME = "expressionItem";
        /// <summary>
        /// Button ids are ElementId plus this suffix, so a list with id L finds its buttons at
        /// L_add and L_remove.
        /// </summary>
        private const string ADD_BUTTON = "_add";
        private const string REMOVE_BUTTON = "_remove";

        private readonly bool removable;
        private readonly ButtonViewController addButton;
        private readonly ButtonViewController removeButton;
        /// <summary>
        /// Keyed by expression item; RemoveRow looks up here which controller to dispose.
        /// </summary>
        private readonly Dictionary<BinaryExpressionItem, CustomExpressionItemTemplateViewController> rows = new Dictionary<BinaryExpressionItem, CustomExpressionItemTemplateViewController>();

        /// <summary>
        /// These are plain delegate fields combined through the Subscribe methods. Unsubscribing a
        /// handler that was never added leaves the delegate unchanged.
        /// </summary>
        private Action<ExpressionListViewController> removeHandler;
        private Action<ExpressionListViewController> itemAddedHandler;
        private Action<ExpressionListViewController> itemRemovedHandler;

        public ExpressionListViewController(IHtmlBindable bindedObject, ExpressionListBuilder expressionListBuilder, string templateName, string parentId = null, bool removable = false)
            : base(bindedObject, templateName, parentId)
        {
            ExpressionListBuilder = expressionListBuilder;
            this.removable = removable;
            // The buttons are built here but initialized only in OnInitialize.
            addButton = new ButtonViewController(bindedObject, ElementId + ADD_BUTTON);
            removeButton = new ButtonViewController(bindedObject, ElementId + REMOVE_BUTTON);
        }

        public ExpressionListBuilder ExpressionListBuilder { get; }

        public bool ShowRemoveConfirmation { get; set; }

        public void SubscribeRemove(Action<ExpressionListViewController> handler) => removeHandler += handler;

        public void UnsubscribeRemove(Action<ExpressionListViewController> handler) => removeHandler -= handler;

        public void SubscribeItemAdded(Action<ExpressionListViewController> handler) => itemAddedHandler += handler;

        public void UnsubscribeItemAdded(Action<ExpressionListViewController> handler) => itemAddedHandler -= handler;

        public void SubscribeItemRemoved(Action<ExpressionListViewController> handler) => itemRemovedHandler += handler;

        public void UnsubscribeItemRemoved(Action<ExpressionListViewController> handler) => itemRemovedHandler -= handler;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            addButton.Initialize();
            removeButton.Initialize();
            // The remove-list button shows only for lists built with removable set to true.
            removeButton.Visible = removable;

            // Iterates a copy of the expressions, and CreateItem wraps each one in an item before
            // AddRow.
            foreach (var expression in ExpressionListBuilder.ExpressionList.Expressions.ToList())
                AddRow(ExpressionListBuilder.CreateItem(expression));
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            addButton.Populate();
            removeButton.Populate();
            // Populates only the rows that exist when this runs.
            foreach (var row in rows.Values)
                row.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            addButton.Click += OnAddClick;
            removeButton.Click += OnRemoveClick;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            addButton.Click -= OnAddClick;
            removeButton.Click -= OnRemoveClick;
        }

        public override void Dispose()
        {
            // The keys are copied first because RemoveRow changes rows while the loop walks it.
            foreach (var item in rows.Keys.ToList())
                RemoveRow(item);

            addButton.Dispose();
            removeButton.Dispose();
            base.Dispose();
            // Sent last, after the rows, buttons and base are disposed, to take the list's own
            // element off the page.
            BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            // The item enters the builder first. Populate is then called on the new row at once,
            // because OnPopulate fills only the rows present when it runs.
            var item = ExpressionListBuilder.CreateItem();
            ExpressionListBuilder.Add(item);
            AddRow(item).Populate();
            // Listeners are told only after the builder and the page both hold the new item.
            itemAddedHandler?.Invoke(this);
        }

        /// <summary>
        /// Only the confirmation is handled here; the subscribed remove handler decides what
        /// becomes of the list.
        /// </summary>
        private void OnRemoveClick(object sender, EventArgs e) => Confirm(() => removeHandler?.Invoke(this));

        /// <summary>
        /// Order of removal: the builder first, then the row, which unhooks this handler and
        /// disposes the controller, then the listeners.
        /// </summary>
        private void OnItemRemoveRequested(BinaryExpressionItem item) => Confirm(() =>
        {
            ExpressionListBuilder.Remove(item);
            RemoveRow(item);
            itemRemovedHandler?.Invoke(this);
        });

        private void Confirm(Action action)
        {
            // Without confirmation the action runs at once. With confirmation it runs later in the
            // callback, and only on Yes; any other answer drops it.
            if (!ShowRemoveConfirmation)
            {
                action();
                return;
            }

            Application.Instance.Notifications.ShowConfirmation(loc._("Are you sure you want to remove this?"), result =>
            {
                if (result == MessageBoxResult.Yes)
                    action();
            }, null);
        }

        private CustomExpressionItemTemplateViewController AddRow(BinaryExpressionItem item)
        {
            var row = new CustomExpressionItemTemplateViewController(BindedObject, ROW_TEMPLATE_NAME, item, ElementId)
            {
                IsFirst = rows.Count == 0
            };
            row.Initialize();
            rows[item] = row;
            // The item reports its own removal through this handler, which RemoveRow detaches
            // again.
            item.RemoveRequested += OnItemRemoveRequested;
            return row;
        }

        private void RemoveRow(BinaryExpressionItem item)
        {
            // An item with no row is ignored, so removing the same item twice does nothing the
            // second time.
            if (!rows.TryGetValue(item, out var row))
                return;

            item.RemoveRequested -= OnItemRemoveRequested;
            row.Dispose();
            rows.Remove(item);
        }
    }
}
