using System;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start.Shell
{
    /// <summary>
    /// Turns WinForms input into the platform's native event arguments, and the platform's cursors into WinForms cursors.
    /// </summary>
    internal static class Input
    {
        public static NativeMouseEventArgs Mouse(MouseEventArgs e) => new NativeMouseEventArgs(Buttons(e.Button), e.Clicks, e.X, e.Y, e.Delta);

        public static NativeMouseButtons Buttons(MouseButtons buttons)
        {
            switch (buttons)
            {
                case MouseButtons.Left: return NativeMouseButtons.Left;
                case MouseButtons.Right: return NativeMouseButtons.Right;
                case MouseButtons.Middle: return NativeMouseButtons.Middle;
                default: return NativeMouseButtons.None;
            }
        }

        public static NativeModifierKeys Modifiers(Keys keys)
        {
            NativeModifierKeys result = NativeModifierKeys.None;
            if ((keys & Keys.Control) != 0)
                result |= NativeModifierKeys.Control;
            if ((keys & Keys.Shift) != 0)
                result |= NativeModifierKeys.Shift;
            if ((keys & Keys.Alt) != 0)
                result |= NativeModifierKeys.Alt;
            return result;
        }

        public static NativeKeyEventArgs Key(KeyEventArgs e) => new NativeKeyEventArgs(Key(e.KeyCode), Modifiers(e.Modifiers));

        /// <summary>
        /// The platform names keys as WinForms does, except the digits and the control keys.
        /// </summary>
        public static NativeKey Key(Keys code)
        {
            if (code >= Keys.D0 && code <= Keys.D9)
                return (NativeKey)Enum.Parse(typeof(NativeKey), Digits[code - Keys.D0]);
            switch (code)
            {
                case Keys.Enter: return NativeKey.Return;
                case Keys.ControlKey:
                case Keys.LControlKey: return NativeKey.LeftCtrl;
                case Keys.RControlKey: return NativeKey.RightCtrl;
                case Keys.Add: return NativeKey.Plus;
            }
            return Enum.TryParse(code.ToString(), out NativeKey key) ? key : NativeKey.Unknown;
        }

        private static readonly string[] Digits = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };

        public static Cursor Cursor(NativeCursors cursor)
        {
            switch (cursor)
            {
                case NativeCursors.VSplit: return Cursors.VSplit;
                case NativeCursors.HSplit: return Cursors.HSplit;
                case NativeCursors.Hand: return Cursors.Hand;
                case NativeCursors.Cross: return Cursors.Cross;
                case NativeCursors.SizeAll: return Cursors.SizeAll;
                case NativeCursors.SizeNS: return Cursors.SizeNS;
                default: return Cursors.Default;
            }
        }
    }
}
