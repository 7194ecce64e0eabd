/*
 * Shows a single button and passes its clicks on as a Clicked event that carries this controller.
 * Initialization and population are handed on to the inner button, and its click handler follows
 * the base subscribe and unsubscribe cycle.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace Mitano.C_M.AlgoLab.Presentation
{
    internal class NewExpressionViewController : TemplateViewController
    {
        public event Action<NewExpressionViewController> Clicked;
        private readonly ButtonViewController button;

        public override void Dispose()
        {
            base.Dispose();
            // Disposing also removes this controller's element from the page.
            this.BindedObject.UpdateHtml(this.ElementId, HtmlAction.RemoveElement, string.Empty);
        }

        public NewExpressionViewController(IHtmlBindable bindedObject, string baseName, string elementId = null) : base(bindedObject, baseName, elementId)
        {
            // The button's id comes from this controller's element id, so each button stays tied
            // to its own controller.
            this.button = new ButtonViewController(bindedObject, this.ElementId + "_button");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.button?.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.button?.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // The button is created in the constructor, so it is always set by the time events are
            // wired.
            this.button.Click += this.OnClick;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.button.Click -= this.OnClick;
        }

        private void OnClick(object sender, EventArgs e) => this.Clicked?.Invoke(this);
    }
}
