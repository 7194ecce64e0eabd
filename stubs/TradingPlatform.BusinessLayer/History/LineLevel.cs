// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A horizontal level an indicator draws in its window.</summary>
    public class LineLevel
    {
        public double Level { get; set; }

        public Color Color { get; set; }

        public int Width { get; set; }

        public LineStyle Style { get; set; }

        public bool Visible { get; set; } = true;
    }
}
