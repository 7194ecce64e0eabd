// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class GetDepthOfMarketParameters
    {
        public GetLevel2ItemsParameters GetLevel2ItemsParameters { get; set; }

        public bool CalculateImbalancePercent { get; set; }
    }
}
