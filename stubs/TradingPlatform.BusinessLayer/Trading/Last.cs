// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class Last
    {
        public double Price { get; set; }
        public double Size { get; set; }
        public DateTime Time { get; set; }
        public AggressorFlag AggressorFlag { get; set; }
    }
}
