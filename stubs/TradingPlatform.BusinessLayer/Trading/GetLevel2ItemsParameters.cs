// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class GetLevel2ItemsParameters
    {
        public AggregateMethod AggregateMethod { get; set; }

        /// <summary>The price step that levels are joined by (ByPrice); NaN or 0 takes the symbol's tick size.</summary>
        public double CustomTickSize { get; set; } = double.NaN;

        public bool CalculateCumulative { get; set; }

        /// <summary>How many levels each side gives at most; 0 or less gives all.</summary>
        public int LevelsCount { get; set; }

        public bool GetMBOItems { get; set; }

        public ImplicitOrderBookType ImplicitOrderBookType { get; set; }
    }
}
