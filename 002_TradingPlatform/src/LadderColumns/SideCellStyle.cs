using System.Drawing;

namespace LadderColumns
{
    /// <summary>
    /// Colours of the cells of one side of a trade objects column.
    /// </summary>
    internal class SideCellStyle
    {
        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        /// <summary>
        /// Colour of supplementary figures such as a profit.
        /// </summary>
        public Color InfoColor { get; set; }

        public Color SecondaryForeColor { get; set; }
    }
}
