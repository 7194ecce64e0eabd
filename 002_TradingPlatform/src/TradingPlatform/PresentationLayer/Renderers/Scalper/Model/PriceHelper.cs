using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// Price steps of the ladder on the symbol's tick grid, variable tick ranges included (the
    /// step work is done by VariableTickExtensions). A custom tick size, when set, replaces the
    /// symbol's tick.
    /// </summary>
    internal static class PriceHelper
    {
        /// <summary>
        /// Price the given number of ticks away from the price (negative ticks go down).
        /// </summary>
        public static decimal GetNextTickPrice(Symbol symbol, double price, decimal ticks, bool round = false, double customTickSize = double.NaN) => symbol.GetValue(price, ticks, round, customTickSize);

        /// <summary>
        /// Number of ticks covered by the price distance from the price.
        /// </summary>
        public static decimal GetTickCount(Symbol symbol, double price, decimal distance, bool round = false, double customTickSize = double.NaN) => symbol.GetValueFraction(price, distance, round, customTickSize);

        public static VariableTick GetNextVariableTick(Symbol symbol, VariableTick variableTick) => symbol.GetNextVariableTick(variableTick);

        public static VariableTick GetPreviousVariableTick(Symbol symbol, VariableTick variableTick) => symbol.GetPreviousVariableTick(variableTick);
    }
}
