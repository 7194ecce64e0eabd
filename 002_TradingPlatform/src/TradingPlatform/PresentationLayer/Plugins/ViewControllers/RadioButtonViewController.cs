/*
 * A checkbox controller whose Name setter writes the name attribute on its input, so inputs
 * sharing a name act as one radio group.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class RadioButtonViewController : CheckBoxViewController
    {
        private string name;
        public string Name
        {
            get => name;
            set
            {
                if (name == value)
                    return;

                name = value;
                BindedObject.UpdateHtml(base.ValueId, HtmlAction.SetAttributeName, name);
            }
        }

        public RadioButtonViewController(IHtmlBindable bindedObject, string elementId) : base(bindedObject, elementId)
        {
        }
    }
}
