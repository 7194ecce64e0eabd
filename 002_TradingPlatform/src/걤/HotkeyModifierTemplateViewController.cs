/*
 * Renders a single modifier key (Control, Shift or Alternate) as text inside a template view. The
 * modifier is fixed at construction. On each populate the base template is filled first, then the
 * element's inner HTML is replaced with that modifier's text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걤
{
    internal class HotkeyModifierTemplateViewController
        : TemplateViewController
    {
        private readonly NativeModifierKeys modifier;

        public HotkeyModifierTemplateViewController
        (IHtmlBindable bindedObject, NativeModifierKeys modifier, string templateName = "hotkey_modifier", string name = null)
            : base(bindedObject, templateName, name)
        {
            this.modifier = modifier;
        }

        private string GetModifierText()
        {
            switch (modifier)
            {
                case NativeModifierKeys.Control:
                    return j.ll.걬겔();
                case NativeModifierKeys.Shift:
                    return j.ll.걬걏();
                case NativeModifierKeys.Alternate:
                    return j.ll.걬겆();
                // Any other value, including None or a combination of flags such as Control with
                // Shift, leaves the element empty instead of showing text.
                default:
                    return string.Empty;
            }
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            BindedObject.UpdateHtml(ElementId, HtmlAction.SetInnerHtml, GetModifierText());
        }
    }
}
