// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The value area of a profile: the indexes of its lowest and highest price level.</summary>
    public class ValueAreaResult
    {
        public int BottomPriceIndex { get; set; }

        public int TopPriceIndex { get; set; }
    }
}
