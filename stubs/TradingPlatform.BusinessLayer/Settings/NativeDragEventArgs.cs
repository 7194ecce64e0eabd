// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Something dragged over or dropped on a native window: the dragged objects, and the effect
    /// the window allows.
    /// </summary>
    public class NativeDragEventArgs : EventArgs
    {
        public NativeDragEventArgs(object data) => this.Data = data;

        public object Data { get; }

        public NativeDragDropEffects Effects { get; set; }

        public bool Handled { get; set; }
    }
}
