// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.Chart
{
    public class DrawingEventArgs : EventArgs
    {
        public DrawingEventArgs(IDrawing drawing) => this.Drawing = drawing;

        public IDrawing Drawing { get; }
    }
}
