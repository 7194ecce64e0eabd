namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys
{
    using System;
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A hotkey of a plugin: its information (name, key, modifiers) and what it does to the plugin.
    /// </summary>
    public class Hotkey
    {
        /// <summary>
        /// Keys that may not be a hotkey on their own, and key combinations that the system keeps.
        /// </summary>
        public static readonly HashSet<NativeKey> IgnoredSingleHotkeys = new HashSet<NativeKey>
        {
            NativeKey.Tab, NativeKey.Enter, NativeKey.Escape, NativeKey.Back, NativeKey.Delete,
        };

        public static readonly HashSet<(NativeKey key, NativeModifierKeys modifiers)> IgnoredHotkeys = new HashSet<(NativeKey, NativeModifierKeys)>
        {
            (NativeKey.C, NativeModifierKeys.Control),
            (NativeKey.V, NativeModifierKeys.Control),
            (NativeKey.X, NativeModifierKeys.Control),
            (NativeKey.A, NativeModifierKeys.Control),
            (NativeKey.F4, NativeModifierKeys.Alt),
        };

        public Hotkey(HotkeyInformation information, Action<object> action)
        {
            Information = information;
            Action = action;
        }

        public HotkeyInformation Information { get; private set; }

        public Action<object> Action { get; }

        /// <summary>
        /// Runs the hotkey's action on the target when the key pressed is the hotkey's.
        /// </summary>
        public bool TryExecute(object target, NativeKeyEventArgs args)
        {
            if (args == null || !Information.Matches(args.Key, args.Modifiers))
                return false;

            Action?.Invoke(target);
            return true;
        }

        internal void Update(HotkeyInformation information) => Information = information;
    }

    public static class HotkeyExtensions
    {
        /// <summary>
        /// Takes the keys edited in the settings (matched by id) into the hotkeys.
        /// </summary>
        public static void UpdateHotkeys(this List<Hotkey> hotkeys, List<HotkeyInformation> information)
        {
            foreach (var hotkey in hotkeys)
            {
                var edited = information.Find(i => i.Id == hotkey.Information.Id);
                if (edited != null)
                    hotkey.Update(edited);
            }
        }

        public static bool TryExecuteHotkey(this List<Hotkey> hotkeys, object target, NativeKeyEventArgs args)
        {
            if (hotkeys == null)
                return false;

            foreach (var hotkey in hotkeys)
            {
                if (hotkey.TryExecute(target, args))
                    return true;
            }
            return false;
        }
    }
}
