using System;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// A column of the market depth ladder was dragged to a new width.
    /// </summary>
    internal class ColumnWidthChangedEventArgs : EventArgs
    {
        public ColumnRenderer Column { get; }

        public int NewWidth { get; }

        public ColumnWidthChangedEventArgs(ColumnRenderer column, int newWidth)
        {
            this.Column = column;
            this.NewWidth = newWidth;
        }
    }
}
