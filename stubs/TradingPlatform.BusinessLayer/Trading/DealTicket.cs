// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A notice of a trading event (a fill, a rejection) for the notifications screen.</summary>
    public class DealTicket
    {
        private DealTicket()
        {
        }
    }
}
