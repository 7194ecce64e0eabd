// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// One level of a Fibonacci tool: its ratio (in percent), whether it is drawn, and its own
    /// line and caption when UseCustom is set. screenPoints keeps where the level was last drawn.
    /// </summary>
    public class FibonacciLevelOptions
    {
        public int[] screenPoints;

        public FibonacciLevelOptions()
        {
        }

        public FibonacciLevelOptions(double level) => this.Level = level;

        public double Level { get; set; }

        public bool IsEnabled { get; set; }

        public bool UseCustom { get; set; }

        public ColorStyleWidth Line { get; set; }

        public Font CaptionFont { get; set; }

        public Color CaptionFontColor { get; set; }

        /// <summary>
        /// A copy that shares neither its line nor its drawn points with this level.
        /// </summary>
        public virtual FibonacciLevelOptions Clone()
        {
            var copy = (FibonacciLevelOptions)this.MemberwiseClone();
            copy.Line = (ColorStyleWidth)this.Line?.Clone();
            copy.screenPoints = (int[])this.screenPoints?.Clone();
            return copy;
        }
    }
}
