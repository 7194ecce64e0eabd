/*
 * Shows one editable expression as a row of setting controls. It redraws the row whenever its
 * builder reports a change, and adds layout classes to particular settings.
 */
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.ExpressionControllers;
using Constants = TradingPlatform.PresentationLayer.Renderers.Chart.Constants;

namespace Mitano.C_M.AlgoLab.Presentation
{
    internal class ExpressionViewController : CustomExpressionItemTemplateViewController
    {
        private const string cParam = "cParam";
        private const string cEquation = "cEquation";

        private readonly IEditableExpressionBuilder expressionItem;

        public IEditableExpressionBuilder ExpressionBuilder
        {
            get { return this.expressionItem; }
        }

        public ExpressionViewController(IHtmlBindable bindedObject, IEditableExpressionBuilder expressionItem, string baseName = "expression", string elementId = null)
          : base(bindedObject, baseName, expressionItem, elementId)
        {
            this.expressionItem = expressionItem;
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // The Changed subscription follows the base class's subscribe and unsubscribe cycle,
            // so it is removed in the matching override.
            this.ExpressionBuilder.Changed += this.OnExpressionChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.ExpressionBuilder.Changed -= this.OnExpressionChanged;
        }

        /// <summary>
        /// A change rebuilds the whole row: the existing setting controllers are removed first,
        /// then the row is populated again from the builder.
        /// </summary>
        private void OnExpressionChanged(IEditableExpressionBuilder editbleExpression)
        {
            this.RemoveControllers();
            this.OnPopulate();
        }

        protected override void Repopulate()
        {
            base.Repopulate();

            // Styling is chosen by setting name. The parameter is right-aligned, the equation and
            // delete controls take half width, and every other setting keeps its default look.
            foreach (SettingItemViewController controller in this.controllersCache)
            {
                switch (controller.SettingItem.Name)
                {
                    case cParam:
                        controller.AddClass(Constants.rightSideAlignment);
                        break;
                    case cEquation:
                    case "__delete__":
                        controller.AddClass(Constants.halfWidth);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
