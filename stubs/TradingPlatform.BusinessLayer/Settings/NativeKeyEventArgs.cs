// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Windows.Forms;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A key event of a native control; a handler that used the key sets Handled.
    /// </summary>
    public class NativeKeyEventArgs : EventArgs
    {
        public NativeKeyEventArgs(NativeKey key, NativeModifierKeys modifiers)
        {
            this.Key = key;
            this.Modifiers = modifiers;
        }

        /// <summary>
        /// The event as a WinForms control reports it. WinForms names the Control key without its
        /// side; it counts as the left one.
        /// </summary>
        public NativeKeyEventArgs(KeyEventArgs e)
            : this(e.KeyCode == Keys.ControlKey ? NativeKey.LeftCtrl : (NativeKey)(int)e.KeyCode, (NativeModifierKeys)(int)e.Modifiers)
        {
        }

        public NativeKey Key { get; }

        public NativeModifierKeys Modifiers { get; }

        public bool Handled { get; set; }
    }
}
