/*
 * Shows a list of hotkey settings and lets the user rebind a row by typing keys. OnPopulate builds
 * one separator and one row controller per hotkey for each group, then adds custom rows when the
 * setting item carries a custom container. Clicking a row makes it the active row and saves its
 * old binding. Key-down events from the bound HTML object build a modifier mask and write the key
 * into that row. Once every tracked key is released, the binding is checked against ignored and
 * already-used combinations and rolled back if rejected. The active row, the pressed-key table and
 * the modifier mask are shared by all the handlers.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걤
{
    internal sealed class HotkeysSettingItemViewController
    : SettingItemViewController
    {
        /// <summary>
        /// These are numeric codes from the event data's hotkey field. These three only update
        /// currentModifiers, on both key-down and key-up, and never become the row's key.
        /// </summary>
        private const int ShiftKeyCode = 16;

        private const int ControlKeyCode = 17;

        private const int AltKeyCode = 18;

        /// <summary>
        /// Holds every editable row, built-in and custom, in list order. FindHotkeyController
        /// returns the first match in this order, and OnHotkeyActivated toggles IsActive across the
        /// whole list.
        /// </summary>
        private readonly List<HotkeyViewController> hotkeyControllers;
        private readonly List<TemplateViewController> separatorControllers;
        /// <summary>
        /// The row receiving key events, or null when no row is being edited. Each key handler
        /// returns early on null.
        /// </summary>
        private HotkeyViewController activeController;
        private readonly CustomHotkeysContainer customHotkeysContainer;
        /// <summary>
        /// False right after a row is clicked, so the first key-down clears modifier flags left
        /// from earlier input. KeyUpHandler sets it back to true once no key is held.
        /// </summary>
        private bool isKeySequenceStarted;
        /// <summary>
        /// Pressed state per key code. Entries are set to false on release but never removed, so
        /// "all keys up" means no entry holds true.
        /// </summary>
        private readonly Dictionary<int, bool> pressedKeys;
        private NativeModifierKeys currentModifiers;
        /// <summary>
        /// The active row's binding at the moment it was clicked. ValidateActiveHotkey restores it
        /// when the new combination is rejected.
        /// </summary>
        private NativeKey previousKey;
        private NativeModifierKeys previousModifiers;
        private CustomHotkeysContainerViewController customHotkeysController;
        /// <summary>Element id of the custom hotkeys container (a missing key: its value is its own name).</summary>
        private const string mz = nameof(mz);

        internal bool HasCustomHotkeys => customHotkeysContainer != null;

        /// <summary>
        /// Translates event key codes into NativeKey values for non-modifier keys. A code missing
        /// from this table leaves the key Unknown, and KeyDownHandler then ignores the press
        /// without touching the row.
        /// </summary>
        private readonly Dictionary<int, NativeKey> keyCodeMap = new Dictionary<int, NativeKey>
        {
            {13, NativeKey.Return},
            
            {0x20, NativeKey.Space},
            
            {0x21, NativeKey.PageUp},
            
            {0x22, NativeKey.PageDown},
            
            {0x30, NativeKey.Zero},
            
            {0x31, NativeKey.One},
            
            {0x32, NativeKey.Two},
            
            {0x33, NativeKey.Three},
            
            {0x34, NativeKey.Four},
            
            {0x35, NativeKey.Five},
            
            {0x36, NativeKey.Six},
            
            {0x37, NativeKey.Seven},
            
            {0x38, NativeKey.Eight},
            
            {0x39, NativeKey.Nine},
            
            {0x3C, NativeKey.Nine},

            {0x41, NativeKey.A},
            
            {0x42, NativeKey.B},
            
            {0x43, NativeKey.C},
            
            {0x44, NativeKey.D},
            
            {0x45, NativeKey.E},
            
            {0x46, NativeKey.F},
            
            {0x47, NativeKey.G},
            
            {0x48, NativeKey.H},
            
            {0x49, NativeKey.I},
            
            {0x4A, NativeKey.J},
            
            {0x4B, NativeKey.K},
            
            {0x4C, NativeKey.L},
            
            {0x4D, NativeKey.M},
            
            {0x4E, NativeKey.N},
            
            {0x4F, NativeKey.O},
            
            {0x50, NativeKey.P},
            
            {0x51, NativeKey.Q},
            
            {0x52, NativeKey.R},
            
            {0x53, NativeKey.S},
            
            {0x54, NativeKey.T},
            
            {0x55, NativeKey.U},
            
            {0x56, NativeKey.V},
            
            {0x57, NativeKey.W},
            
            {0x58, NativeKey.X},
            
            {0x59, NativeKey.Y},
            
            {0x5A, NativeKey.Z},
            
            {0x70, NativeKey.F1},
            
            {0x71, NativeKey.F2},
            
            {0x72, NativeKey.F3},
            
            {0x73, NativeKey.F4},
            
            {0x74, NativeKey.F5},
            
            {0x75, NativeKey.F6},
            
            {0x76, NativeKey.F7},
            
            {0x77, NativeKey.F8},
            
            {0x78, NativeKey.F9},
            
            {0x79, NativeKey.F10},

            {0x7A, NativeKey.F11},
            
            {0x7B, NativeKey.F12},
            
            {0x7C, NativeKey.F13},
            
            {0x7D, NativeKey.F14},
            
            {0x7E, NativeKey.F15},
            
            {0x7F, NativeKey.F16},
            
            {0x80, NativeKey.F17},
            
            {0x81, NativeKey.F18},
            
            {0x82, NativeKey.F19},
            
            {0x83, NativeKey.F20},
            
            {0x84, NativeKey.F21},
            
            {0x85, NativeKey.F22},
            
            {0x86, NativeKey.F23},
            
            {0x87, NativeKey.F24},
            
            {0x60, NativeKey.NumPad0},
            
            {0x61, NativeKey.NumPad1},
            
            {0x62, NativeKey.NumPad2},
            
            {0x63, NativeKey.NumPad3},
            
            {0x64, NativeKey.NumPad4},
            
            {0x65, NativeKey.NumPad5},
            
            {0x66, NativeKey.NumPad6},
            
            {0x67, NativeKey.NumPad7},
            
            {0x68, NativeKey.NumPad8},
            
            {0x69, NativeKey.NumPad9},
            
            {0xBA, NativeKey.OemSemicolon},
            
            {0xBB, NativeKey.OemPlus},
            
            {0xBC, NativeKey.OemComma},
            
            {0xBD, NativeKey.OemMinus},
            
            {0xBE, NativeKey.OemPeriod},
            
            {0xDB, NativeKey.OemOpenBrackets},
            
            {0xDD, NativeKey.OemCloseBrackets},
            
            {0xDE, NativeKey.OemQuotes}
            
        };

        public HotkeysSettingItemViewController(IHtmlBindable bindedObject, SettingItem settingItem, string name = null) : base(bindedObject, settingItem, j.ll.갾갽(), name)
        {
            hotkeyControllers = new List<HotkeyViewController>();
            
            separatorControllers = new List<TemplateViewController>();
            
            pressedKeys = new Dictionary<int, bool>();
            
            // Only a hotkey-list setting can bring a custom container. Otherwise this stays null,
            // HasCustomHotkeys is false and customHotkeysController is never created.
            if (settingItem is SettingItemHotkeyList hotkeyList)
            {
                customHotkeysContainer = hotkeyList.CustomHotkeysContainer;
            }
            
            currentModifiers = NativeModifierKeys.None;
            
            previousKey = NativeKey.Unknown;
    
            previousModifiers = NativeModifierKeys.None;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // customHotkeysController exists only after this runs. OnPopulate and SubscribeEvents
            // dereference it whenever HasCustomHotkeys is true, so initialization must come first.
            if (HasCustomHotkeys)
            {
                customHotkeysController = new CustomHotkeysContainerViewController(BindedObject, customHotkeysContainer, mz);
                customHotkeysController.Initialize();
            }
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            // A value of any other type, or null, leaves the list without rows.
            if (SettingItem.Value is not List<HotkeyInformation> hotkeyInformationList)
            {
                return;
            }
            // Groups rows by GroupName and keeps each group's rows in their original order.
            // GroupName must not be null, because dictionary keys cannot be null.
            var groupedList = hotkeyInformationList.GroupBy(static value => value.GroupName).ToDictionary(
                static value => value.Key, 
                static value => value.ToList());
            var keys = groupedList.Select(static value => value.Key).ToList();
            // Groups are ordered by name. When there is more than one group, the group returned by
            // j.ll.걩겜() is then moved to the front. For example, groups A and C plus that group
            // end up as that group, A, C.
            keys.Sort();
            if (keys.Count > 1 && keys.Contains(j.ll.걩겜()))
            {
                keys.Remove(j.ll.걩겜());
                keys.Insert(0, j.ll.걩겜());
            }
            for (var controllerIndex = 0; controllerIndex < keys.Count; controllerIndex++)
            {
                if (!groupedList.TryGetValue(keys[controllerIndex], out var orderedHotkeyList))
                    continue;
                var separatorTemplateViewController = new SeparatorTemplateViewController(BindedObject, keys[controllerIndex])
                {
                    Text = keys[controllerIndex]
                };
                separatorTemplateViewController.Initialize();
                separatorTemplateViewController.Populate();
                // The first separator hides its line, so a visible line appears only at boundaries
                // between groups.
                separatorTemplateViewController.LineVisible = controllerIndex != 0;
                separatorControllers.Add(separatorTemplateViewController);
                foreach (var hotkeyInformation in orderedHotkeyList)
                {
                    var hotkeyTemplateViewController = new HotkeyViewController(BindedObject, hotkeyInformation, j.ll.갾겎(), null);
                    // Clicking a row makes it active, and its action button clears its binding.
                    hotkeyTemplateViewController.Clicked += OnHotkeyActivated;
                    hotkeyTemplateViewController.ActionClicked += OnHotkeyClearRequested;
                    hotkeyTemplateViewController.Initialize();
                    hotkeyTemplateViewController.Populate();
                    hotkeyControllers.Add(hotkeyTemplateViewController);
                }
            }
            // Custom rows go through the same handler used for later additions. They therefore
            // join hotkeyControllers after all built-in rows and take part in conflict checks.
            if (HasCustomHotkeys)
            {
                customHotkeysController.Populate();
                foreach (CustomHotkeyItemViewController hotkey in customHotkeysController.Controllers)
                {
                    OnCustomHotkeyTemplateViewControllerAdded(hotkey);
                }
            }
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // Event data arrives as an ExpandoObject with an int hotkey field, which the key
            // handlers read dynamically.
            BindedObject.AddEventHandler(j.ll.갾겁(), "hotkeys_clear", KeyDownHandler, true);
            BindedObject.AddEventHandler(j.ll.갾겁(), "hotkeys_unfocused", KeyUpHandler, true);
            BindedObject.AddEventHandler(j.ll.갾겁(), "hotkeys_focused", FocusLostHandler, true);
            if (HasCustomHotkeys)
            {
                customHotkeysController.OnAddCustomHotkey += OnCustomHotkeyTemplateViewControllerAdded;
                customHotkeysController.OnRemoveCustomHotkey += OnCustomHotkeyTemplateViewControllerRemoved;
            }
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            BindedObject.RemoveEventHandler(j.ll.갾겁(), "hotkeys_clear", KeyDownHandler);
            BindedObject.RemoveEventHandler(j.ll.갾겁(), "hotkeys_unfocused", KeyUpHandler);
            BindedObject.RemoveEventHandler(j.ll.갾겁(), "hotkeys_focused", FocusLostHandler);
            if (HasCustomHotkeys)
            {
                customHotkeysController.OnAddCustomHotkey -= OnCustomHotkeyTemplateViewControllerAdded;
                customHotkeysController.OnRemoveCustomHotkey -= OnCustomHotkeyTemplateViewControllerRemoved;
            }
        }

        public override void Localize()
        {
            base.Localize();
            // Null when the setting has no custom hotkeys.
            customHotkeysController?.Localize();
        }

        public override void Dispose()
        {
            base.Dispose();
            activeController = null;
            // Custom rows are also in hotkeyControllers, so this loop detaches and disposes them
            // too.
            foreach (var controller in hotkeyControllers)
            {
                controller.Clicked -= OnHotkeyActivated;
                controller.ActionClicked -= OnHotkeyClearRequested;
                controller.Dispose();
            }
            hotkeyControllers.Clear();
            customHotkeysController?.Dispose();
        }

        /// <summary>
        /// Tracks releases: a released Shift, Control or Alt clears its flag, and once no key is
        /// held the row's binding is validated. Example: press Control (17), then K, then release
        /// K. Control is still held, so nothing is checked. Release Control: the mask drops to
        /// None, and the row's stored Ctrl+K is validated.
        /// </summary>
        private void KeyUpHandler(string value, object eventData)
        {
            if (activeController == null)
            {
                return;
            }
            if (eventData is not ExpandoObject expandoObject)
            {
                return;
            }
            dynamic data = expandoObject;
            int hotKey = data.hotkey;
            pressedKeys[hotKey] = false;
            if (!pressedKeys.Any(static value => value.Value))
            {
                isKeySequenceStarted = true;
            }
            switch (hotKey)
            {
                case ShiftKeyCode:
                    currentModifiers &= ~NativeModifierKeys.Shift;
                    break;
                case ControlKeyCode:
                    currentModifiers &= ~NativeModifierKeys.Control;
                    break;
                case AltKeyCode:
                    currentModifiers &= ~NativeModifierKeys.Alternate;
                    break;
            }
            if (!pressedKeys.Any(static value => value.Value))
            {
                ValidateActiveHotkey();
            }
            // Repopulates the row even when nothing changed, so it shows any rollback done by the
            // validation.
            activeController.Populate();
        }

        /// <summary>
        /// A modifier press only updates the mask. A mapped non-modifier press at once writes the
        /// key plus the current mask into the active row, so pressing Shift and then F5 stores F5
        /// with Shift. No validation happens here; it waits until all keys are released in
        /// KeyUpHandler.
        /// </summary>
        private void KeyDownHandler(string value, object eventData)
        {
            if (activeController == null)
            {
                return;
            }
            // The reset happens even if the event data below turns out to be unreadable.
            if (!isKeySequenceStarted)
            {
                currentModifiers = NativeModifierKeys.None;
                isKeySequenceStarted = true;
            }
            if (eventData is not ExpandoObject expandoObject)
            {
                return;
            }
            dynamic data = expandoObject;
            int hotKey = data.hotkey;
            pressedKeys[hotKey] = true;
            switch (hotKey)
            {
                case ShiftKeyCode:
                    currentModifiers |= NativeModifierKeys.Shift;
                    break;
                case ControlKeyCode:
                    currentModifiers |= NativeModifierKeys.Control;
                    break;
                case AltKeyCode:
                    currentModifiers |= NativeModifierKeys.Alternate;
                    break;
                default:
                    var key = NativeKey.Unknown;
                    if (keyCodeMap.ContainsKey(hotKey))
                    {
                        key = keyCodeMap[hotKey];
                    }
                    // The pressed entry set above stays in place, so the later release of this key
                    // still counts toward "all keys up".
                    if (key == NativeKey.Unknown)
                    {
                        return;
                    }
                    activeController.HotkeyInformation.Key = key;
                    activeController.HotkeyInformation.Modifiers = currentModifiers;
                    activeController.Populate();
                    // The edit is reported here, before KeyUpHandler validates it.
                    OnValueChanged(null);
                    break;
            }
        }

        private void FocusLostHandler(string value, object eventData)
        {
            DeactivateActiveHotkey();
        }

        /// <summary>
        /// Resets the row to Unknown with no modifiers and reports the change without running the
        /// conflict checks.
        /// </summary>
        private void OnHotkeyClearRequested(HotkeyViewController controller)
        {
            controller.HotkeyInformation.Key = NativeKey.Unknown;
            controller.HotkeyInformation.Modifiers = NativeModifierKeys.None;
            controller.Populate();
            OnValueChanged(null);
        }

        /// <summary>
        /// Marks only the clicked row active and saves its binding for rollback. A controller
        /// absent from hotkeyControllers still becomes active, but the saved binding is left
        /// unchanged.
        /// </summary>
        private void OnHotkeyActivated(HotkeyViewController controller)
        {
            activeController = controller;
            isKeySequenceStarted = false;
            foreach (var hotkeyTemplateController in hotkeyControllers)
            {
                var isActiveState = hotkeyTemplateController == controller;
                hotkeyTemplateController.IsActive = isActiveState;
                if (isActiveState)
                {
                    previousKey = hotkeyTemplateController.HotkeyInformation.Key;
                    previousModifiers = hotkeyTemplateController.HotkeyInformation.Modifiers;
                }
            }
        }

        /// <summary>
        /// Rejects the binding if its key is in Hotkey.IgnoredSingleHotkeys with no modifiers, if
        /// the key and modifier pair is in Hotkey.IgnoredHotkeys, or if another row already uses
        /// the same pair. When both the ignored and the conflict checks apply, the conflict message
        /// replaces the ignored one. On rejection it shows one message box and restores the binding
        /// saved when the row was clicked.
        /// </summary>
        private void ValidateActiveHotkey()
        {
            var key = activeController.HotkeyInformation.Key;
            var modifiers = activeController.HotkeyInformation.Modifiers;
            MessageBoxParameters messageBoxParameters = null;
            // && binds tighter than ||, so the single-key list applies only when modifiers are
            // None, while the pair list applies to every combination.
            if (modifiers == NativeModifierKeys.None && Hotkey.IgnoredSingleHotkeys.Contains(key) || Hotkey.IgnoredHotkeys.Contains((key, modifiers)))
            {
                messageBoxParameters = new MessageBoxParameters
                {
                    Message = loc.key(j.ll.갾겤()),
                    Buttons = MessageBoxButton.OK
                };
            }
            // The active row is skipped, so a row never conflicts with itself.
            var anotherController = FindHotkeyController(key, modifiers, activeController);
            if (anotherController != null)
            {
                messageBoxParameters = new MessageBoxParameters
                {
                    Message = string.Format(loc.key(j.ll.갾걦()), anotherController.HotkeyInformation.Name),
                    Buttons = MessageBoxButton.OK,
                };
            }
            if (messageBoxParameters == null)
            {
                return;
            }
            Application.Instance.Notifications.ShowMessageBox(messageBoxParameters, j.ll.갾격());
            activeController.HotkeyInformation.Key = previousKey;
            activeController.HotkeyInformation.Modifiers = previousModifiers;
        }

        /// <summary>
        /// Does nothing when no row is active, so focus loss and row changes may call it
        /// repeatedly.
        /// </summary>
        private void DeactivateActiveHotkey()
        {
            if (activeController == null)
            {
                return;
            }
            activeController.IsActive = false;
            activeController = null;
        }

        private void OnCustomHotkeyTemplateViewControllerAdded(CustomHotkeyItemViewController controller)
        {
            controller.Clicked += OnHotkeyActivated;
            controller.ActionClicked += OnHotkeyClearRequested;
            // Here the row's Changed event ends editing of the active row.
            controller.Changed += DeactivateActiveHotkey;
            hotkeyControllers.Add(controller);
        }

        /// <summary>
        /// Reverses every subscription made when the row was added and removes the row, so it no
        /// longer takes part in conflict checks.
        /// </summary>
        private void OnCustomHotkeyTemplateViewControllerRemoved(CustomHotkeyItemViewController controller)
        {
            controller.Clicked -= OnHotkeyActivated;
            controller.ActionClicked -= OnHotkeyClearRequested;
            controller.Changed -= DeactivateActiveHotkey;
            hotkeyControllers.Remove(controller);
        }

        /// <summary>
        /// Scans the list and compares key and modifiers exactly, so Ctrl+K does not match
        /// Ctrl+Shift+K. Returns the first hit in list order, or null if none.
        /// </summary>
        private HotkeyViewController FindHotkeyController(NativeKey key, NativeModifierKeys modifiers, HotkeyViewController sourceController = null)
        {
            foreach (var hotkeyTemplateViewController in hotkeyControllers)
            {
                if (sourceController != null && hotkeyTemplateViewController == sourceController)
                {
                    continue;
                }
                if (hotkeyTemplateViewController.HotkeyInformation.Key == key && hotkeyTemplateViewController.HotkeyInformation.Modifiers == modifiers)
                {
                    return hotkeyTemplateViewController;
                }
            }
            return null;
        }
    }
}
