/*
 * Turns the drop-down into an editable combo. The value element is a text input whose changed text
 * is matched against item titles, while the list opens from a separate combo button element. Text
 * that equals an item's Title selects that item; any other text is overwritten with the current
 * selection's title. A third registered input event selects all the text in the input.
 */
using System.Linq;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class ComboBoxViewController : DropDownViewController
    {
        protected readonly string comboId;

        /// <summary>
        /// The base class subscribes its click handler on ButtonId, so the list opens from the
        /// combo button rather than from the input.
        /// </summary>
        protected override string ButtonId => comboId;

        public ComboBoxViewController(IHtmlBindable bindedObject, string elementId)
          : base(bindedObject, elementId) => comboId = ElementId + j.ll.겕겦();

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            BindedObject.AddEventHandler(ValueId, j.ll.겕겈(), OnTextInput, true);
            BindedObject.AddEventHandler(ValueId, j.ll.겕겺(), OnTextChange, true);
            // Three input events are added on top of the base button click; UnsubscribeEvents
            // removes the same three.
            BindedObject.AddEventHandler(ValueId, j.ll.겕걁(), SelectAll, true);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            BindedObject.RemoveEventHandler(ValueId, j.ll.겕겈(), OnTextInput);
            BindedObject.RemoveEventHandler(ValueId, j.ll.겕겺(), OnTextChange);
            BindedObject.RemoveEventHandler(ValueId, j.ll.겕걁(), SelectAll);
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            // The combo button gets its own disabled attribute, since the base disables only
            // ValueId.
            BindedObject.UpdateHtml(comboId, HtmlAction.SetDisabled, (!Enabled).ToString());
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            BindedObject.UpdateHtml(ElementId, Visible ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.걩걗());
        }

        private void OnTextInput(string a, object b)
        {
            // Non-string payloads are ignored.
            if (!(b is string text))
                return;
            AutoComplete(text);
        }

        private void OnTextChange(string a, object b)
        {
            if (!(b is string text))
                return;
            OnTextChanged(text);
        }

        private void SelectAll(string a, object b) => BindedObject.UpdateHtml(ValueId, HtmlAction.SetSelectAll, null);

        protected virtual void OnTextChanged(string text)
        {
            // Exact, case-sensitive title match where the first matching item wins. With no match,
            // PopulateSelectedItem writes the selected title back, so typing "abc" with no such
            // item restores the previous text, or empty text if nothing is selected.
            ComboItem comboItem = Items.FirstOrDefault(a => a.Title == text);
            if (comboItem != null)
                SelectedItem = comboItem;
            else
                PopulateSelectedItem();
        }

        protected void AutoComplete(string pattern)
        {
        }

        protected override void PopulateSelectedItem()
        {
            // Sets the input's value string to the title, then the base also writes it as inner
            // HTML of the same element.
            BindedObject.UpdateHtml(ValueId, HtmlAction.SetValueString, SelectedItem?.Title ?? string.Empty);
            base.PopulateSelectedItem();
        }
    }
}
