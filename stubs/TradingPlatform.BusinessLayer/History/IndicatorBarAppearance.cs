// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>How an indicator colours a bar of the main chart.</summary>
    public class IndicatorBarAppearance
    {
        public Color BarColor { get; set; }
    }
}
