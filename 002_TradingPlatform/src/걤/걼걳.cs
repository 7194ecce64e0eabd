using TradingPlatform.BusinessLayer;

namespace 걤
{
    /// <summary>
    /// A drawing that calculates the volumes of the chart's symbol over its range (a custom volume
    /// profile): it is told the symbol's volume type and asked to calculate again.
    /// </summary>
    internal interface 걼걳
    {
        /// <summary>
        /// Volume type of the chart's symbol the drawing calculates with.
        /// </summary>
        SymbolVolumeType SymbolVolumeType { get; set; }

        /// <summary>
        /// Calculates the drawing again on its next draw; reload requests its history anew.
        /// </summary>
        void 걼(bool reload);
    }
}
