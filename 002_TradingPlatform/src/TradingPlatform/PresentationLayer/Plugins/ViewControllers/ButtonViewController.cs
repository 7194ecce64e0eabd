/*
 * Drives an HTML button element through an IHtmlBindable host. Property setters push text, checked
 * state and disabled state into the element with UpdateHtml. DOM click, mouse-leave and
 * mouse-enter notifications come back through the handlers registered in SubscribeEvents; those
 * handlers return early while Enabled is false and otherwise raise the matching .NET event. When
 * Behavior is Checkbox, a click first flips Checked, whose setter adds or removes a CSS class on
 * the element, and then raises Click and calls TryExecuteCommand. All HTML updates and
 * registrations target MainElementId, which is ElementId plus a suffix built once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.DataBinding.Extensions;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class ButtonViewController : ViewController
    {
        private string text;
        private bool isChecked;
        /// <summary>
        /// Clicks toggle Checked only when this is Checkbox; otherwise Checked changes only through
        /// its setter.
        /// </summary>
        private ButtonViewControllerBehavior behavior;
        private EventHandler click;
        private EventHandler mouseEnter;
        private EventHandler mouseLeave;
        /// <summary>
        /// Id of the inner button element, fixed in the constructor; MainElementId returns it, so
        /// every UpdateHtml call and event registration in this class addresses that element rather
        /// than ElementId.
        /// </summary>
        private readonly string buttonElementId;

        [Bindable("text")]
        public string Text
        {
            get => text;
            set
            {
                // When SetValue returns false the value did not change, so the HTML update is
                // skipped.
                if (!SetValue(ref text, value))
                    return;
                BindedObject.UpdateHtml(MainElementId, HtmlAction.SetInnerHtml, text);
            }
        }

        [Bindable("checked")]
        public bool Checked
        {
            get => isChecked;
            set
            {
                // Only a real change reaches Behavior_CheckedChanged, which adds or removes the
                // CSS class to match isChecked.
                if (!SetValue(ref isChecked, value))
                    return;
                Behavior_CheckedChanged();
            }
        }

        public ButtonViewControllerBehavior Behavior
        {
            get => behavior;
            set
            {
                // The value is stored without a change check. Switching to Checkbox at once syncs
                // the CSS class with the current isChecked, so a button set Checked earlier shows
                // it immediately. Switching away leaves the class as it was.
                behavior = value;
                if (Behavior == ButtonViewControllerBehavior.Checkbox)
                    Behavior_CheckedChanged();
            }
        }

        public event EventHandler Click
        {
            add
            {
                // Lock-free subscribe: read the current delegate, build the combined list, and
                // publish it with CompareExchange only if the field still holds the value read. If
                // another thread changed it meanwhile, the returned value differs, and the loop
                // retries from that newer list so no concurrent subscription is lost.
                EventHandler eventHandler1 = click;
                EventHandler comparand1;
                do
                {
                    comparand1 = eventHandler1;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Combine(comparand1, value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange(ref click, eventHandler2, comparand1);
                }
                while (eventHandler1 != comparand1);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove; removing a handler that is not in
                // the list leaves the list unchanged.
                EventHandler eventHandler1 = click;
                EventHandler comparand1;
                do
                {
                    comparand1 = eventHandler1;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Remove(comparand1, value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange(ref click, eventHandler2, comparand1);
                }
                while (eventHandler1 != comparand1);
            }
        }

        public event EventHandler MouseEnter
        {
            add
            {
                // Same compare-and-swap subscribe loop as Click, applied to the mouseEnter field.
                EventHandler eventHandler1 = mouseEnter;
                EventHandler comparand1;
                do
                {
                    comparand1 = eventHandler1;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Combine(comparand1, value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange(ref mouseEnter, eventHandler2, comparand1);
                }
                while (eventHandler1 != comparand1);
            }
            remove
            {
                // Same compare-and-swap unsubscribe loop as Click, applied to mouseEnter.
                EventHandler eventHandler1 = mouseEnter;
                EventHandler comparand1;
                do
                {
                    comparand1 = eventHandler1;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Remove(comparand1, value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange(ref mouseEnter, eventHandler2, comparand1);
                }
                while (eventHandler1 != comparand1);
            }
        }

        public event EventHandler MouseLeave
        {
            add
            {
                // Same compare-and-swap subscribe loop as Click, applied to mouseLeave.
                EventHandler eventHandler1 = mouseLeave;
                EventHandler comparand1;
                do
                {
                    comparand1 = eventHandler1;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Combine(comparand1, value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange(ref mouseLeave, eventHandler2, comparand1);
                }
                while (eventHandler1 != comparand1);
            }
            remove
            {
                // Same compare-and-swap unsubscribe loop as Click, applied to mouseLeave.
                EventHandler eventHandler1 = mouseLeave;
                EventHandler comparand1;
                do
                {
                    comparand1 = eventHandler1;
                    EventHandler eventHandler2 = (EventHandler)Delegate.Remove(comparand1, value);
                    eventHandler1 = System.Threading.Interlocked.CompareExchange(ref mouseLeave, eventHandler2, comparand1);
                }
                while (eventHandler1 != comparand1);
            }
        }

        protected override string MainElementId => buttonElementId;

        public ButtonViewController(IHtmlBindable bindedObject, string elementId)
          : base(bindedObject, elementId)
        {
            // The button element's id is ElementId with the string from j.ll.겕걬() appended; it
            // stays fixed for the controller's lifetime.
            buttonElementId = ElementId + j.ll.겕걬();
        }

        protected override void SubscribeEvents()
        {
            // Three event-name and handler pairs are registered on the button element;
            // UnsubscribeEvents removes the same three pairs.
            BindedObject.AddEventHandler(MainElementId, j.ll.걺걤(), OnElementClick, true);
            BindedObject.AddEventHandler(MainElementId, j.ll.겕걮(), OnElementMouseLeave, true);
            BindedObject.AddEventHandler(MainElementId, j.ll.겕겵(), OnElementMouseEnter, true);
        }

        protected override void UnsubscribeEvents()
        {
            BindedObject.RemoveEventHandler(MainElementId, j.ll.걺걤(), OnElementClick);
            BindedObject.RemoveEventHandler(MainElementId, j.ll.겕걮(), OnElementMouseLeave);
            BindedObject.RemoveEventHandler(MainElementId, j.ll.겕겵(), OnElementMouseEnter);
        }

        private void OnElementClick(string a, object b)
        {
            // A disabled button ignores clicks entirely: no toggle, no Click event and no
            // TryExecuteCommand call.
            if (!Enabled)
                return;
            // Toggles through the Checked property rather than the field, so the CSS class is
            // updated before Click handlers run and they can read the new state.
            if (Behavior == ButtonViewControllerBehavior.Checkbox)
                Checked = !Checked;
            RaiseClick();
        }

        private void OnElementMouseEnter(string a, object b)
        {
            if (!Enabled)
                return;
            // Copying the delegate to a local keeps a concurrent unsubscribe between the null
            // check and the call from leaving it null.
            EventHandler mouseEnterHandler = mouseEnter;
            if (mouseEnterHandler == null)
                return;
            mouseEnterHandler(this, new EventArgs());
        }

        private void OnElementMouseLeave(string a, object b)
        {
            if (!Enabled)
                return;
            EventHandler mouseLeaveHandler = mouseLeave;
            if (mouseLeaveHandler == null)
                return;
            mouseLeaveHandler(this, new EventArgs());
        }

        protected override void UpdateEnability()
        {
            // Adds a CSS class while disabled and removes it while enabled, then sets the disabled
            // attribute from !Enabled; for example, Enabled false sends "True".
            BindedObject.UpdateHtml(MainElementId, Enabled ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.겕걥());
            BindedObject.UpdateHtml(MainElementId, HtmlAction.SetDisabled, (!Enabled).ToString());
        }

        /// <summary>
        /// Visibility is expressed through a CSS class that is added when Visible is false.
        /// </summary>
        protected override void UpdateVisibility() => BindedObject.UpdateHtml(MainElementId, Visible ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.걩걗());

        private void Behavior_CheckedChanged()
        {
            IHtmlBindable html = BindedObject;
            string mainElementId = MainElementId;
            // Reads the field, so it reflects the value just stored by the Checked setter or the
            // current state when Behavior switches to Checkbox.
            HtmlAction action = isChecked ? HtmlAction.AddClass : HtmlAction.RemoveClass;
            string str = j.ll.걺걺();
            html.UpdateHtml(mainElementId, action, str);
        }

        private void RaiseClick()
        {
            // Click subscribers run first, then the TryExecuteCommand extension is called with
            // null, on every click that passes the Enabled check.
            EventHandler clickHandler = click;
            if (clickHandler != null)
                clickHandler(this, new EventArgs());
            this.TryExecuteCommand(null);
        }
    }
}
