/*
 * Holds rollover settings fixed at initialization: a symbol-to-symbol map, a price adjustment mode
 * and a custom integer adjustment value.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins;

public class RolloverParameters
{
    public Dictionary<Symbol, Symbol> SymbolsMap { get; init; }
    public RolloverPriceAdjustment PriceAdjustment { get; init; }
    public int CustomPriceAdjustmentValue { get; init; }
}
