using LadderCommon;

namespace LadderColumns
{
    /// <summary>
    /// Parameters of one drawing of trade objects.
    /// </summary>
    internal class TradeObjectDrawParameters
    {
        public TradeObjectDrawModes Mode { get; set; }
    }
}
