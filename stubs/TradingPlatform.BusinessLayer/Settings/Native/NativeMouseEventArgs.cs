// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TradingPlatform.BusinessLayer.Native
{
    /// <summary>
    /// A mouse event of a native control: the button, the click count, the position in the
    /// control and the wheel turn (in WinForms units, 120 a notch).
    /// </summary>
    public class NativeMouseEventArgs : EventArgs
    {
        public NativeMouseEventArgs(NativeMouseButtons button, int clicks, int x, int y, int delta)
        {
            this.Button = button;
            this.Clicks = clicks;
            this.X = x;
            this.Y = y;
            this.Delta = delta;
        }

        /// <summary>
        /// The event as a WinForms control reports it.
        /// </summary>
        public NativeMouseEventArgs(MouseEventArgs e)
            : this((NativeMouseButtons)(int)e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
        }

        public NativeMouseButtons Button { get; }

        public int Clicks { get; }

        public int X { get; }

        public int Y { get; }

        public int Delta { get; }

        public Point Location => new Point(this.X, this.Y);
    }
}
