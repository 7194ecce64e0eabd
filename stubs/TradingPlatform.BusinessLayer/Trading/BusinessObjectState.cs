// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum BusinessObjectState
    {
        // The callers read the state of a complete object under several names; they stand for one value.
        Fine = 0,
        Real = Fine,
        Fully = Fine,
        Fully_Loaded = Fine,
        Fulfilled = Fine,
        Short,
        Fake,
        Fabricated,
        Fault,
        LocalDelete,
        Deleted
    }
}
