using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    /// <summary>
    /// One piece of the text of a ladder marker (order type, quantity, profit ...). Pieces are
    /// laid out by PositionIndex; when the cell is too narrow the pieces with the lowest
    /// ShowPriority are left out first.
    /// </summary>
    internal class TextComponent
    {
        public string Text { get; set; }

        public uint PositionIndex { get; set; }

        public uint ShowPriority { get; set; }

        /// <summary>
        /// Brush of the piece; null uses the marker's text brush.
        /// </summary>
        public Brush TextBrush { get; set; }
    }
}
