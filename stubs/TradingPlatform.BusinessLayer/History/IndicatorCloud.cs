// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A filled area between two lines over a range of bars.</summary>
    public class IndicatorCloud
    {
        public Interval<int> Interval { get; set; }

        public Brush Brush { get; set; }
    }
}
