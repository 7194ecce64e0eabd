// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A price range with its own tick size.</summary>
    public class VariableTick
    {
        internal VariableTick(double leftBorder, double rightBorder, double tickSize, int precision)
        {
            this.LeftBorder = leftBorder;
            this.RightBorder = rightBorder;
            this.TickSize = tickSize;
            this.Precision = precision;
        }

        public double LeftBorder { get; }

        public double RightBorder { get; }

        public double TickSize { get; }

        public int Precision { get; }

        /// <summary>Whether the price lies in this range (the left border in, the right one out).</summary>
        public bool CheckPrice(double price) => price >= this.LeftBorder && price < this.RightBorder;
    }
}
