/*
 * Shows an editable list of custom hotkeys held by a CustomHotkeysContainer and keeps one
 * CustomHotkeyItemViewController per hotkey in Controllers. OnInitialize builds controllers for
 * the hotkeys already in the container. After that the list changes only through the container's
 * OnCustomHotkeyAdded and OnCustomHotkeyRemoved events, which create or dispose controllers and
 * re-raise OnAddCustomHotkey or OnRemoveCustomHotkey. Choosing a type in the add popup, or a
 * Selected event from an item controller, is passed to the container's 겅 method and does not edit
 * Controllers directly. Invalidate copies the container's IsFull and IsEmpty onto the add button
 * and an HTML class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걤
{
    internal class CustomHotkeysContainerViewController : TemplateViewController
    {
        /// <summary>
        /// Source of the hotkey list and the only place add requests go; Controllers is changed
        /// here only in response to its events, or when Dispose clears it.
        /// </summary>
        private readonly CustomHotkeysContainer _CustomHotkeysContainer;
        protected readonly LabelViewController _DescriptionLabelViewController;
        protected readonly LabelViewController _ControlsLabelViewController;
        protected readonly ButtonViewController _AddButtonViewController;
        protected readonly ButtonViewController _CollapseButtonViewController;

        /// <summary>
        /// Raised once the new hotkey's controller has been created, initialized, populated and
        /// appended to Controllers; hotkeys loaded in OnInitialize do not raise it.
        /// </summary>
        public event Action<CustomHotkeyItemViewController> OnAddCustomHotkey;

        /// <summary>
        /// Raised with a controller that has already been disposed and removed from Controllers.
        /// </summary>
        public event Action<CustomHotkeyItemViewController> OnRemoveCustomHotkey;

        /// <summary>
        /// Nullable so that the first assignment, even of false, differs from the stored null and
        /// reaches the page; the getter reads null as false.
        /// </summary>
        private bool? _IsCollapsed;
        public bool IsCollapsed
        {
            get => _IsCollapsed == true;
            set
            {
                if (_IsCollapsed == value)
                {
                    return;
                }
                _IsCollapsed = value;
                // Collapsing removes the class and expanding adds it, so the class is present only
                // while the list is not collapsed.
                BindedObject.UpdateHtml(ElementId, value ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.걬겟());
            }
        }

        /// <summary>
        /// Uses the same null start as _IsCollapsed, so the first Invalidate always writes the
        /// class; it is set only from Invalidate.
        /// </summary>
        private bool? _IsEmpty;
        public bool IsEmpty
        {
            get => _IsEmpty == true;
            private set
            {
                if (_IsEmpty == value)
                {
                    return;
                }
                _IsEmpty = value;
                // Targets a child element whose id is ElementId plus a suffix; the class is
                // present only while the container is not empty.
                BindedObject.UpdateHtml(ElementId + j.ll.걬겼(), value ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.걩걗());
            }
        }

        private List<CustomHotkeyItemViewController> _Controllers;
        internal List<CustomHotkeyItemViewController> Controllers
        {
            get => _Controllers;
            private set => _Controllers = value;
        }

        /// <summary>
        /// The child controllers are built after the base constructor because their ids are derived
        /// from ElementId; none of them is initialized here.
        /// </summary>
        public CustomHotkeysContainerViewController(IHtmlBindable bindedObject, CustomHotkeysContainer customHotkeysContainer, string elementId = default) : base(bindedObject, j.ll.걬걣(), elementId)
        {
            _CustomHotkeysContainer = customHotkeysContainer;
            Controllers = new List<CustomHotkeyItemViewController>();
            _DescriptionLabelViewController = new LabelViewController(bindedObject, ElementId + j.ll.걬걂());
            _ControlsLabelViewController = new LabelViewController(bindedObject, ElementId + j.ll.걬겧());
            _AddButtonViewController = new ButtonViewController(bindedObject, ElementId + j.ll.걬겸());
            _CollapseButtonViewController = new ButtonViewController(bindedObject, ElementId + j.ll.걬겴());
            // Because _IsCollapsed is still null, this assignment is not skipped and already adds
            // the class to the page during construction.
            IsCollapsed = false;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _DescriptionLabelViewController.Initialize();
            _AddButtonViewController.Initialize();
            _CollapseButtonViewController.Initialize();
            // Builds controllers for hotkeys already in the container without raising
            // OnAddCustomHotkey; later additions arrive through AddCustomHotkey.
            foreach (var customHotkey in _CustomHotkeysContainer.CustomHotkeys)
            {
                var controller = CreateController(customHotkey.CustomHotkeyInfo);
                Controllers.Add(controller);
            }
        }

        protected override void OnPopulate()
        {
            _DescriptionLabelViewController.Populate();
            _AddButtonViewController.Populate();
            _CollapseButtonViewController.Populate();
            // Sets the add button's enabled state and the empty-state class for the first time,
            // after the child controls are populated.
            Invalidate();
        }

        protected override void SubscribeEvents()
        {
            // These container events drive every later change to Controllers; UnsubscribeEvents
            // detaches the same four handlers.
            _CustomHotkeysContainer.OnCustomHotkeyAdded += AddCustomHotkey;
            _CustomHotkeysContainer.OnCustomHotkeyRemoved += RemoveCustomHotkey;
            _AddButtonViewController.Click += AddButtonController_OnClickHandler;
            _CollapseButtonViewController.Click += CollapseButtonControllerClickHandler;
        }

        protected override void UnsubscribeEvents()
        {
            _CustomHotkeysContainer.OnCustomHotkeyAdded -= AddCustomHotkey;
            _CustomHotkeysContainer.OnCustomHotkeyRemoved -= RemoveCustomHotkey;
            _AddButtonViewController.Click -= AddButtonController_OnClickHandler;
            _CollapseButtonViewController.Click -= CollapseButtonControllerClickHandler;
        }

        public override void Localize()
        {
            base.Localize();
            _DescriptionLabelViewController.Text = loc._(j.ll.걬겷(), default(string), j.ll.걬겄());
            _ControlsLabelViewController.Text = loc._(j.ll.걬걱(), default(string), j.ll.걬겄());
        }

        public override void Dispose()
        {
            // Each item controller loses the Selected handler that CreateController attached and
            // is disposed before the list is cleared.
            foreach (var controller in Controllers)
            {
                RemoveCustomHotkeyController(controller);
            }
            Controllers.Clear();
            _DescriptionLabelViewController.Dispose();
            _AddButtonViewController.Dispose();
            _CollapseButtonViewController.Dispose();
            base.Dispose();
        }

        private void AddButtonController_OnClickHandler(object sender, EventArgs e)
        {
            // Stays checked while the popup is open; OnAddPopupClosed, passed as the command
            // callback, unchecks it.
            _AddButtonViewController.Checked = true;
            var buttonBounds = _AddButtonViewController.Bounds;
            var list = new List<ComboItem>();
            // Adds one combo item per supported type, using the enum's numeric value as the item
            // value; each Action captures that iteration's variable, so choosing an entry requests
            // exactly its own type.
            foreach (CustomHotkeysType customHotkeysType in _CustomHotkeysContainer.SupportedCustomHotkeys)
            {
                list.Add(new ComboItem(customHotkeysType.GetDescription(), (int)customHotkeysType)
                {
                    Action = delegate ()
                    {
                        AddCustomHotkeyHandler(customHotkeysType);
                    }
                });
            }
            // Puts the popup directly under the button with the button's size, e.g. a button at
            // (100, 40) sized 80×24 gives a popup at (100, 64) sized 80×24.
            var popupBounds = new Rectangle(new Point(buttonBounds.X, buttonBounds.Bottom), buttonBounds.Size);
            var pluginBounds = (new PluginParameters(j.ll.걉(), list)).Add(j.ll.겵(), popupBounds.Location).Add(j.ll.겕겥(), popupBounds.Size);
            var command = new ApplicationCommandOpenPlugin
            {
                Name = j.ll.겕겚(),
                Parameters = pluginBounds,
                CommandCallback = OnAddPopupClosed
            };

            Application.Instance.SendCommand(command);
        }

        /// <summary>
        /// Handles the Selected event of every item controller by passing the item's information to
        /// the container instead of touching Controllers.
        /// </summary>
        private void OnCustomHotkeySelected(CustomHotkeyInformation customHotkeyInformation)
        {
            AddCustomHotkeyHandler(customHotkeyInformation);
        }

        private void CollapseButtonControllerClickHandler(object sender, EventArgs e)
        {
            IsCollapsed = !IsCollapsed;
        }

        /// <summary>
        /// Called by the container after a hotkey is added. The new controller goes to the end of
        /// Controllers, the button and empty state are refreshed, and the list is forced out of the
        /// collapsed state.
        /// </summary>
        private void AddCustomHotkey(CustomHotkey customHotkey)
        {
            var controller = CreateController(customHotkey.CustomHotkeyInfo);
            Controllers.Add(controller);
            OnAddCustomHotkey?.Invoke(controller);
            Invalidate();
            IsCollapsed = false;
        }

        private void RemoveCustomHotkey(CustomHotkey customHotkey)
        {
            // Matches on CustomHotkeyInfo.Id, so only the first controller with that Id is
            // removed; if none matches, only Invalidate runs.
            var controller = Controllers.FirstOrDefault(x => x.HotkeyInformation.Id == customHotkey.CustomHotkeyInfo.Id);
            if (controller is not null)
            {
                RemoveCustomHotkeyController(controller);
                Controllers.Remove(controller);
                OnRemoveCustomHotkey?.Invoke(controller);
            }
            Invalidate();
        }

        /// <summary>
        /// Both overloads forward to the container's 겅 method: this one with a type picked in the
        /// popup, the next with the information of a selected item.
        /// </summary>
        private void AddCustomHotkeyHandler(CustomHotkeysType customHotkeysType)
        {
            _CustomHotkeysContainer.겅(customHotkeysType);
        }

        private void AddCustomHotkeyHandler(CustomHotkeyInformation customHotkeyInformation)
        {
            _CustomHotkeysContainer.겅(customHotkeyInformation);
        }

        /// <summary>
        /// Returns false only for null. Otherwise it detaches the handler that CreateController
        /// attached and disposes the controller, leaving removal from Controllers to the caller.
        /// </summary>
        private bool RemoveCustomHotkeyController(CustomHotkeyItemViewController controller)
        {
            if (controller == null)
            {
                return false;
            }
            controller.Selected -= OnCustomHotkeySelected;
            controller.Dispose();
            return true;
        }


        /// <summary>
        /// The add button is disabled while the container reports IsFull; IsEmpty reaches the page
        /// only when its value changes.
        /// </summary>
        private void Invalidate()
        {
            _AddButtonViewController.Enabled = !_CustomHotkeysContainer.IsFull;
            IsEmpty = _CustomHotkeysContainer.IsEmpty;
        }

        /// <summary>
        /// Every item gets the same element id. A specialised controller is chosen only when
        /// HotkeyType and the runtime information type agree, e.g. ChangeSymbol with a
        /// ChangeSymbolCustomHotkeyInformation gives a ChangeSymbolCustomHotkeyController. A
        /// mismatch or an unlisted type falls through to a plain CustomHotkeyItemViewController.
        /// </summary>
        private CustomHotkeyItemViewController CreateController(CustomHotkeyInformation customHotkeyInformation)
        {
            var elementId = ElementId + j.ll.걬걙();
            CustomHotkeyItemViewController controller = null;
            switch (customHotkeyInformation.HotkeyType)
            {
                case CustomHotkeysType.RunStrategy:
                    if (customHotkeyInformation is RunStrategyCustomHotkeyInformation runStrategyInformation)
                    {
                        controller = new 걼.RunStrategyCustomHotkeyController(BindedObject, runStrategyInformation, elementId);
                    }
                    break;
                case CustomHotkeysType.ChangeSymbol:
                    if (customHotkeyInformation is ChangeSymbolCustomHotkeyInformation changeSymbolInformation)
                    {
                        controller = new 겱.ChangeSymbolCustomHotkeyController(BindedObject, changeSymbolInformation, elementId);
                    }
                    break;
                case CustomHotkeysType.OpenTemplate:
                    if (customHotkeyInformation is OpenTemplateCustomHotkeyInformation openTemplateInformation)
                    {
                        controller = new 겱.OpenTemplateCustomHotkeyController(BindedObject, openTemplateInformation, elementId);
                    }
                    break;
                case CustomHotkeysType.AddIndicator:
                    if (customHotkeyInformation is AddIndicatorCustomHotkeyInformation addIndicatorInformation)
                    {
                        controller = new 걼.AddIndicatorCustomHotkeyController(BindedObject, addIndicatorInformation, elementId);
                    }
                    break;
                case CustomHotkeysType.ApplySymbolList:
                    if (customHotkeyInformation is ApplySymbolListCustomHotkeyInformation applySymbolListInformation)
                    {
                        controller = new 겱.ApplySymbolListCustomHotkeyController(BindedObject, applySymbolListInformation, elementId);
                    }
                    break;
                // Three plugin-opening types share one controller class.
                case CustomHotkeysType.OpenPlugin:
                case CustomHotkeysType.OpenBuyOEPlugin:
                case CustomHotkeysType.OpenSellOEPlugin:
                    if (customHotkeyInformation is OpenPluginCustomHotkeyInformation openPluginInformation)
                    {
                        controller = new 겱.OpenPluginCustomHotkeyController(BindedObject, openPluginInformation, elementId);
                    }
                    break;
                case CustomHotkeysType.ApplyAggregation:
                    if (customHotkeyInformation is ApplyAggregationCustomHotkeyInformation applyAggregationInformation)
                    {
                        controller = new 겱.ApplyAggregationCustomHotkeyController(BindedObject, applyAggregationInformation, elementId);
                    }
                    break;
                case CustomHotkeysType.PlaceCustomOrder:
                    if (customHotkeyInformation is PlaceOrderCustomHotkeyInformation placeOrderInformation)
                    {
                        controller = new 겱.PlaceOrderCustomHotkeyController(BindedObject, placeOrderInformation, elementId);
                    }
                    break;
                case CustomHotkeysType.ApplyDrawingTool:
                    if (customHotkeyInformation is ApplyDrawingToolCustomHotkeyInformation applyDrawingToolInformation)
                    {
                        controller = new 겱.DrawingToolCustomHotkeyController(BindedObject, applyDrawingToolInformation, elementId);
                    }
                    break;
            }
            controller ??= new CustomHotkeyItemViewController(BindedObject, customHotkeyInformation, j.ll.걬겘(), elementId);
            // The returned controller is already initialized, populated and subscribed, so callers
            // only store it.
            controller.Initialize();
            controller.Populate();
            controller.Selected += OnCustomHotkeySelected;
            return controller;
        }

        private void OnAddPopupClosed(IPlugin plugin)
        {
            _AddButtonViewController.Checked = false;
        }
    }
}
