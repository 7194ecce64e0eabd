/*
 * Placeholder view shown in place of hotkeys; on populate it writes a localized, formatted message
 * into its own element.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걤
{
    internal class EmptyHotkeysViewController : TemplateViewController
    {
        public EmptyHotkeysViewController(IHtmlBindable bindedObject, string elementType = "hotkey_empty", string id = null)
            : base(bindedObject, elementType, id)
        {
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            // The localized format string receives two fixed arguments and replaces the element's
            // inner HTML.
            BindedObject.UpdateHtml(ElementId, HtmlAction.SetInnerHtml, string.Format(loc._(j.ll.걬걟(), null, j.ll.걬걘()), j.ll.걬겞(), j.ll.걬겡()));
        }
    }
}
