// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A licence rule that the user holds.</summary>
    public class LicenceRuleItem
    {
        private LicenceRuleItem()
        {
        }
    }
}
