// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What happened to a business object.</summary>
    public enum EntityLifecycle
    {
        Added,
        Updated,
        Removed,
        Deleted,
        ObjectRemoved,
    }
}
