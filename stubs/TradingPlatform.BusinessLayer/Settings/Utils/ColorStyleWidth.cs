// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Drawing;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// The colour, style and width of a line.
    /// </summary>
    public class ColorStyleWidth : ICloneable
    {
        public ColorStyleWidth(Color color, LineStyle style, int width)
        {
            this.Color = color;
            this.Style = style;
            this.Width = width;
        }

        public Color Color { get; set; }

        public LineStyle Style { get; set; }

        public int Width { get; set; }

        /// <summary>
        /// Takes the colour, style and width of other.
        /// </summary>
        public void ApplyFromClone(ColorStyleWidth other)
        {
            if (other == null)
                return;
            this.Color = other.Color;
            this.Style = other.Style;
            this.Width = other.Width;
        }

        public object Clone() => this.MemberwiseClone();
    }
}
