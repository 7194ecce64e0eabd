// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How a relation on several parent items combines their matches.</summary>
    public enum MultipleRelationCondition
    {
        Or,
        And,
    }
}
