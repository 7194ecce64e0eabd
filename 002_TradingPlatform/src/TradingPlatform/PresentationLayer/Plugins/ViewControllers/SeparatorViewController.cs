/*
 * Labelled separator. The label key is localized and written into the label element when
 * populated, when Localize is called, and when the Label setter's SetValue returns true.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class SeparatorViewController : ViewController, ILocalizable
    {
        private string label;
        public string Label
        {
            get => label;
            set
            {
                // Redraws only when SetValue returns true.
                if (!SetValue(ref label, value))
                    return;

                ChangeLabelText();
            }
        }

        protected override string MainElementId => ElementId;

        public SeparatorViewController(IHtmlBindable bindedObject, string elementId) : base(bindedObject, elementId)
        {
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            ChangeLabelText();
        }

        public void Localize()
        {
            ChangeLabelText();
        }

        private void ChangeLabelText()
        {
            BindedObject.UpdateHtml(this.LabelId, HtmlAction.SetInnerHtml, Label.ToLocalization());
        }
    }
}
