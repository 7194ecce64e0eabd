/*
 * Plain mutable holder pairing two indices with a pen and a line kind.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using static TradingPlatform.BusinessLayer.HistoricalData;

namespace ChartPlugin
{
    internal class LineEntry
    {
        public int StartIndex;
        public int EndIndex;
        public Pen LinePen;
        public LineKind Kind;
        /// <summary>
        /// Assigns each argument to its field unchecked, so StartIndex may exceed EndIndex and
        /// LinePen may be null.
        /// </summary>
        public LineEntry(int startIndex, int endIndex, Pen linePen, LineKind kind)
        {
            StartIndex = startIndex;
            EndIndex = endIndex;
            LinePen = linePen;
            Kind = kind;
        }
    }
}
