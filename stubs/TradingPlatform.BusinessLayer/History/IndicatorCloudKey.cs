// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The two lines a cloud lies between.</summary>
    public class IndicatorCloudKey
    {
        public int Line1Index { get; set; }

        public int Line2Index { get; set; }
    }
}
