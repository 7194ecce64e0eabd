/*
 * Shows one NativeKey as text inside its element. On populate the text comes from GetKeyText,
 * which starts with the enum name. Digit and number pad keys get a substring replaced in that
 * name. Several punctuation keys and Return get fixed strings, and all other keys show the enum
 * name unchanged.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걤
{
    internal class HotkeyKeyViewController : TemplateViewController
    {
        /// <summary>
        /// Set once in the constructor, so each instance displays a single key.
        /// </summary>
        private readonly NativeKey key;

        public HotkeyKeyViewController(IHtmlBindable bindedObject, NativeKey key, string elementType = "hotkey_key", string id = null)
            : base(bindedObject, elementType, id)
        {
            this.key = key;
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            BindedObject.UpdateHtml(ElementId, HtmlAction.SetInnerHtml, GetKeyText(key));
        }

        private string GetKeyText(NativeKey nativeKey)
        {
            string text = nativeKey.ToString();
            // The switch uses the field rather than the parameter. The only call passes that
            // field, so both hold the same key.
            switch (key)
            {
                case NativeKey.D0:
                case NativeKey.D1:
                case NativeKey.D2:
                case NativeKey.D3:
                case NativeKey.D4:
                case NativeKey.D5:
                case NativeKey.D6:
                case NativeKey.D7:
                case NativeKey.D8:
                case NativeKey.D9:
                    // The enum name is text such as "D5"; one substring of it is replaced and the
                    // rest is kept.
                    return text.Replace(j.ll.걉걱(), j.ll.걁());
                case NativeKey.NumPad0:
                case NativeKey.NumPad1:
                case NativeKey.NumPad2:
                case NativeKey.NumPad3:
                case NativeKey.NumPad4:
                case NativeKey.NumPad5:
                case NativeKey.NumPad6:
                case NativeKey.NumPad7:
                case NativeKey.NumPad8:
                case NativeKey.NumPad9:
                    // Names such as "NumPad7" get the same kind of substring replacement, using a
                    // different pair of strings.
                    return text.Replace(j.ll.걬걸(), j.ll.걬걜());
                case NativeKey.OemMinus:
                    return j.ll.걳겓();
                case NativeKey.OemPlus:
                    return j.ll.걬걊();
                case NativeKey.OemOpenBrackets:
                    return j.ll.걬결();
                case NativeKey.OemCloseBrackets:
                    return j.ll.겛겥();
                case NativeKey.OemComma:
                    return j.ll.갽();
                case NativeKey.OemPeriod:
                    return j.ll.겭();
                case NativeKey.Return:
                    return j.ll.겕겭();
                default:
                    // Every key not listed above, for example F5, is shown with its enum name as
                    // is.
                    return text;
            }
        }
    }
}
