// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>What an indicator paints on: the window's graphics.</summary>
    public class PaintChartEventArgs : EventArgs
    {
        public PaintChartEventArgs(Graphics graphics, Rectangle rectangle, Point mousePosition, int windowNumber) => this.Graphics = graphics;

        public Graphics Graphics { get; }

        /// <summary>True in the background pass of the main window.</summary>
        public bool DrawBackground { get; set; }
    }
}
