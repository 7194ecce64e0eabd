/*
 * Renders one hotkey entry as HTML and reports clicks on it. Populate rebuilds the entry from
 * HotkeyInformation: it empties the shared container element and writes the name. It then either
 * shows the empty-hotkey controller or builds one child controller per pressed modifier plus one
 * for the key, each given that container as its parent. IsActive and the key check both toggle CSS
 * classes on that same container element. Clicks on the whole element raise Clicked and clicks on
 * the action element raise ActionClicked; subclasses can move the Clicked target by overriding
 * SubscribeClick and UnsubscribeClick.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걤
{
    internal class HotkeyViewController : TemplateViewController
    {
        public HotkeyInformation HotkeyInformation
        {
            get
            {
                return hotkeyInformation;
            }

            private set
            {
                hotkeyInformation = value;
            }
        }

        private HotkeyInformation hotkeyInformation;

        /// <summary>
        /// Rebuilt by every OnPopulate, this holds at most three controllers, always in Control,
        /// Alt, Shift order.
        /// </summary>
        private readonly List<HotkeyModifierTemplateViewController> modifierControllers;

        /// <summary>
        /// This stays null until the first OnPopulate that finds a key or modifier, which is why
        /// OnInitialize reaches it through a null check.
        /// </summary>
        private HotkeyKeyViewController keyController;

        private readonly EmptyHotkeysViewController emptyKeyController;

        private bool isActive;

        public bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                // Returning on an unchanged value avoids sending a redundant class update to the
                // page.
                if (isActive == value)
                {
                    return;
                }

                isActive = value;

                // True removes the j.ll.겨걙() class and false adds it; the target is the same
                // element that ParentId names.
                BindedObject.UpdateHtml(ElementId + j.ll.걬겻(), value ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.겨걙());
            }
        }

        public event Action<HotkeyViewController> Clicked;

        public event Action<HotkeyViewController> ActionClicked;

        /// <summary>
        /// Every child controller gets this as its container id, so all modifier, key and
        /// empty-hotkey markup lands inside this entry.
        /// </summary>
        private string ParentId
        {
            get
            {
                return ElementId + j.ll.걬겻();
            }
        }

        public HotkeyViewController(IHtmlBindable bindedObject, HotkeyInformation hotkeyInformation, string templateName = "hotkey_item", string parentId = null)
            : base(bindedObject, templateName, parentId)
        {
            HotkeyInformation = hotkeyInformation;
            modifierControllers = new List<HotkeyModifierTemplateViewController>();
            // It is built once here, but only OnPopulate initializes and populates it, and only
            // when the hotkey has neither a key nor modifiers.
            emptyKeyController = new EmptyHotkeysViewController(bindedObject, j.ll.걬걝(), ParentId);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // This initializes children left from an earlier populate; on a fresh instance the
            // list is empty and keyController is null.
            foreach (var component in modifierControllers)
            {
                component.Initialize();
            }

            keyController?.Initialize();

            emptyKeyController?.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // Emptying the container first removes child markup from the previous pass before new
            // children are created in it.
            BindedObject.UpdateHtml(ParentId, HtmlAction.SetInnerHtml, string.Empty);

            modifierControllers.Clear();

            BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, HotkeyInformation.Name);

            // A key of NativeKey.None adds the j.ll.걬걃() class, and any other key removes it.
            BindedObject.UpdateHtml(ElementId + j.ll.걬겻(), HotkeyInformation.Key != NativeKey.None ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.걬걃());

            // Only the fully empty case stops here; with modifiers but no key, a key controller is
            // still made for NativeKey.None.
            if (HotkeyInformation.Key == NativeKey.None && HotkeyInformation.Modifiers == NativeModifierKeys.None)
            {
                emptyKeyController.Initialize();
                emptyKeyController.Populate();

                return;
            }

            // Each flag is checked on its own, so Control|Shift with key A gives a Control
            // controller, then a Shift controller, then the key controller.
            if (HotkeyInformation.Modifiers.HasFlag(NativeModifierKeys.Control))
            {
                modifierControllers.Add(new HotkeyModifierTemplateViewController(BindedObject, NativeModifierKeys.Control, j.ll.걬겜(), ParentId));
            }

            if (HotkeyInformation.Modifiers.HasFlag(NativeModifierKeys.Alt))
            {
                modifierControllers.Add(new HotkeyModifierTemplateViewController(BindedObject, NativeModifierKeys.Alt, j.ll.걬겜(), ParentId));
            }

            if (HotkeyInformation.Modifiers.HasFlag(NativeModifierKeys.Shift))
            {
                modifierControllers.Add(new HotkeyModifierTemplateViewController(BindedObject, NativeModifierKeys.Shift, j.ll.걬겜(), ParentId));
            }

            keyController = new HotkeyKeyViewController(BindedObject, HotkeyInformation.Key, j.ll.걬겪(), ParentId);

            // Modifiers are initialized and populated before the key, so the key comes last in the
            // container.
            foreach (var component in modifierControllers)
            {
                component.Initialize();
                component.Populate();
            }

            keyController.Initialize();
            keyController.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // The action element and the whole element have separate handlers, so each one raises
            // its own event.
            BindedObject.AddEventHandler(ElementId + j.ll.걬겯(), j.ll.걺걤(), OnActionClick, true);

            SubscribeClick(ElementId);
        }

        protected virtual void SubscribeClick(string id)
        {
            BindedObject.AddEventHandler(id, j.ll.걺걤(), OnClick, true);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            BindedObject.RemoveEventHandler(ElementId + j.ll.걬겯(), j.ll.걺걤(), OnActionClick);

            UnsubscribeClick(ElementId);
        }

        protected virtual void UnsubscribeClick(string id)
        {
            BindedObject.RemoveEventHandler(id, j.ll.걺걤(), OnClick);
        }

        private void OnActionClick(string elementId, object e)
        {
            ActionClicked?.Invoke(this);
        }

        private void OnClick(string elementId, object e)
        {
            Clicked?.Invoke(this);
        }
    }
}
