/*
 * Template wrapper around a SearchFieldViewController that uses the same element id. Initialize
 * and Populate are forwarded after the base steps. The inner field's ValueChanged is raised again
 * as this controller's own.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class SearchFieldTemplateViewController : TemplateViewController
    {
        public readonly SearchFieldViewController viewController;

        public SearchFieldTemplateViewController(IHtmlBindable bindedObject, string elementId)
            : base(bindedObject, elementId)
        {
            // Public so that owners can reach the inner field's Text and search behaviour
            // directly.
            viewController = new SearchFieldViewController(bindedObject, base.ElementId);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            viewController.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            
            viewController.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            viewController.ValueChanged += ValueChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            viewController.ValueChanged -= ValueChanged;
        }

        private void ValueChanged(ViewController sender)
        {
            OnValueChanged();
        }
    }
}
