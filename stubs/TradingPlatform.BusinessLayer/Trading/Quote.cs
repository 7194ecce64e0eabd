// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class Quote
    {
        public double Bid { get; set; }
        public double Ask { get; set; }
        public double BidSize { get; set; }
        public double AskSize { get; set; }
        public DateTime Time { get; set; }
    }
}
