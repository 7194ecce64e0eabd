/*
 * Shows one bracket of an expression list as HTML. It creates an ExpressionViewController for each
 * expression and keeps each one mapped to its editable builder. An operator control lets the user
 * start a new expression, which joins the list only once it is applied. A remove request from a
 * builder can ask for confirmation, then tears down that row and takes it out of the list builder.
 * Listeners learn of these changes through the ExpressionAdded and ExpressionRemoved events, and
 * the NewExpressionClicked event passes on clicks from the "+" control.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace Mitano.C_M.AlgoLab.Presentation
{
    internal class ExpressionTreeViewController : TemplateViewController
    {
        /// <summary>
        /// The key is the editable builder, so remove requests, which arrive with their builder as
        /// sender, can find the view to dispose.
        /// </summary>
        private readonly Dictionary<IEditableExpressionBuilder, ExpressionViewController> expressionBindingControllers;

        private readonly bool isFirstElement;

        private NewExpressionViewController newExpressionController;

        private OperatorViewController operatorController;

        public event Action<ExpressionTreeViewController> NewExpressionClicked;

        public event Action<ExpressionTreeViewController> ExpressionAdded;

        public event Action<ExpressionTreeViewController> ExpressionRemoved;

        public bool ShowRemoveConfirmation { get; internal set; }

        public IExpressionListBuilder ExpressionListBuilder { get; private set; }

        public ExpressionTreeViewController(IHtmlBindable bindedObject, IExpressionListBuilder expressionListBuilder, string baseName = "expressionBracket", string elementId = null, bool lastRegistration = false)
            : base(bindedObject, baseName, elementId)
        {
            this.ExpressionListBuilder = expressionListBuilder;
            // The flag is taken from the lastRegistration argument. It decides whether this
            // bracket gets the "+" control and populates itself during initialization.
            this.isFirstElement = lastRegistration;
            this.expressionBindingControllers = new Dictionary<IEditableExpressionBuilder, ExpressionViewController>();
        }

        protected override void OnInitialize()
        {
            // Population is started here only for the flagged bracket, and it happens before the
            // base initialization runs.
            if (this.isFirstElement)
            {
                this.newExpressionController = new NewExpressionViewController(this.BindedObject, "+", this.ContainerId);
                this.newExpressionController.Clicked += this.OnNewExpressionClick;
                this.newExpressionController.Initialize();
                this.Populate();
            }

            base.OnInitialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // Each existing expression is wrapped in an editable builder and given its own view.
            foreach (IExpression expression in this.ExpressionListBuilder.ExpressionList.Expressions)
            {
                IEditableExpressionBuilder expressionItem = this.ExpressionListBuilder.GetEditableExpressionBuilder(expression);
                this.Register(expressionItem);
            }

            this.operatorController = new OperatorViewController(this.BindedObject, this.ElementId);
            this.operatorController.Initialize();
            this.operatorController.Populate();

            // The operator is marked first only when the bracket has no expressions yet.
            this.operatorController.IsFirst = this.ExpressionListBuilder.ExpressionList.Expressions.Count == 0;
            this.operatorController.IsFirstClicked += this.OnOperatorClicked;
        }

        public override void Dispose()
        {
            base.Dispose();

            // The "+" control exists only for the flagged bracket, so only that bracket unhooks
            // and disposes it.
            if (this.isFirstElement)
            {
                this.newExpressionController.Clicked -= this.OnNewExpressionClick;
                this.newExpressionController.Dispose();
            }

            // Each Removed handler is detached before its view is disposed, so a builder raising
            // the event later no longer reaches this bracket.
            foreach (KeyValuePair<IEditableExpressionBuilder, ExpressionViewController> kvp in this.expressionBindingControllers)
            {
                IEditableExpressionBuilder rowItem = kvp.Key;
                ExpressionViewController controller = kvp.Value;

                rowItem.Removed -= this.OnRemoveClick;
                controller.Dispose();
            }

            this.expressionBindingControllers.Clear();

            // Removes the bracket's own element from the page once its children are gone.
            this.BindedObject.UpdateHtml(this.ElementId, HtmlAction.RemoveElement, string.Empty);
        }

        private void OnRemoveClick(IEditableExpressionBuilder sender)
        {
            // Builders this bracket never registered are ignored.
            if (!this.expressionBindingControllers.TryGetValue(sender, out ExpressionViewController controller))
                return;

            // With confirmation on, removal happens later in the callback, and only on a Yes
            // answer. The early return keeps the row from being removed before the user answers.
            if (this.ShowRemoveConfirmation)
            {
                Application.Instance.Notifications.ShowConfirmation(loc._("Are you sure you want to remove this?"), result =>
                {
                    if (result != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    this.RemoveExpression(sender, controller);
                }, null);
                return;
            }

            this.RemoveExpression(sender, controller);
        }

        private void OnOperatorClicked(OperatorViewController sender)
        {
            IEditableExpressionBuilder expressionItem = this.ExpressionListBuilder.CreateNewExpression();
            // The new builder is stored, shown and announced only once it is applied. An
            // expression that is never applied leaves the list unchanged.
            expressionItem.Applied += () =>
            {
                this.ExpressionListBuilder.SetExpression(expressionItem);
                this.Register(expressionItem);
                this.ExpressionAdded?.Invoke(this);
            };
        }

        private void OnNewExpressionClick(NewExpressionViewController sender)
        {
            this.NewExpressionClicked?.Invoke(this);
        }

        private void Register(IEditableExpressionBuilder expressionItem)
        {
            ExpressionViewController controller = new ExpressionViewController(this.BindedObject, expressionItem, "expression", this.ElementId + "_expr");

            // SetExpression has already run for new expressions, so the index lookup finds it. An
            // expression not in the list gives -1, which is never marked first.
            int uniqueKeyNumber = this.ExpressionListBuilder.ExpressionList.Expressions.IndexOf(expressionItem.Expression);
            controller.Initialize();
            controller.Populate();

            controller.IsFirst = uniqueKeyNumber == 0;

            // Assigning through the indexer replaces any earlier entry for the same builder.
            this.expressionBindingControllers[expressionItem] = controller;
            expressionItem.Removed += this.OnRemoveClick;
        }

        private void RemoveExpression(IEditableExpressionBuilder expressionItem, ExpressionViewController controller)
        {
            // The order matters. Unhook the handler, drop the view and its mapping, and change the
            // model before raising the event, so listeners see the list without the expression.
            expressionItem.Removed -= this.OnRemoveClick;

            controller.Dispose();
            this.expressionBindingControllers.Remove(expressionItem);
            this.ExpressionListBuilder.RemoveExpression(expressionItem);
            this.ExpressionRemoved?.Invoke(this);
        }
    }
}
