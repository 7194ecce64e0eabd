// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class ClosePositionRequestParameters : TradingRequestParameters
    {
        public Position Position { get; set; }

        public double CloseQuantity { get; set; }
    }
}
