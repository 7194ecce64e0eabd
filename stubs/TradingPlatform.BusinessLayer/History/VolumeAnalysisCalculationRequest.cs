// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Volume analysis of one symbol's trades over a range of time, as one profile.</summary>
    public class VolumeAnalysisCalculationRequest : VolumeAnalysisCalculationParameters
    {
        public Symbol Symbol { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }
    }
}
