// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum IndicatorCalculationType
    {
        /// <summary>A value from the first bar on, over the bars available until the period is full.</summary>
        AllAvailableData
    }
}
