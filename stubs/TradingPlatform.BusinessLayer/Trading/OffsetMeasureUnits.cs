// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Units that offsets are given in.</summary>
    public static class OffsetMeasureUnits
    {
        public const string Ticks = "Ticks";
    }
}
