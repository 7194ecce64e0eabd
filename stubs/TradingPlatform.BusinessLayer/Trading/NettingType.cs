// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum NettingType
    {
        Undefined,
        None,
        Netting,
        OnePosition = 3,
        MultiplePosition,
        Hedging
    }
}
