/*
 * Immutable event data for ScalperColumnResize, pairing the column with its requested pixel width;
 * both values are set only by the constructor and cannot be changed afterwards.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Model.Columns
{
    using System;

    class ScalperColumnResizeHandlerArgs : EventArgs
    {
        ScalperColumnBase column;
        int newWidth;

        public ScalperColumnBase Column
        {
            get { return this.column; }
            private set { this.column = value; }
        }

        public int NewWidth
        {
            get { return this.newWidth; }
            private set { this.newWidth = value; }
        }

        public ScalperColumnResizeHandlerArgs(ScalperColumnBase column, int newWidth)
        {
            Column = column;
            NewWidth = newWidth;
        }
    }
}
