using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer;

/// <summary>
/// The PositionInfoDataObject.
/// </summary>
public class PositionInfoDataObject
{
    /// <summary>
    /// Net PnL in currency
    /// </summary>
    public double? PLNetByCurrency { get; private set; }

    /// <summary>
    /// Gross PnL in currency
    /// </summary>
    public double? PLGrossByCurrency { get; private set; }

    /// <summary>
    /// Unrealized PnL by ticks
    /// </summary>
    public double? PLByTicks { get; private set; }

    /// <summary>
    /// The net quantity of orders.
    /// </summary>
    public double? NetQty { get; private set; }

    /// <summary>
    /// The long quantity of orders.
    /// </summary>
    public decimal? LongQTY { get; private set; }

    /// <summary>
    /// The short quantity of orders.
    /// </summary>
    public decimal? ShortQTY { get; private set; }

    /// <summary>
    /// The average open price.
    /// </summary>
    public double? AverageOpenPrice { get; private set; }

    /// <summary>
    /// Price at witch sum of cash in selected currency is zero.
    /// </summary>
    public double? BreakEven { get; private set; }

    /// <summary>
    /// Liquidation price
    /// </summary>
    public double? LiquidationPrice { get; private set; }

    /// <summary>
    /// All in short.
    /// </summary>
    public bool AllInShort { get; private set; }

    /// <summary>
    /// All in long.
    /// </summary>
    public bool AllInLong { get; private set; }

    /// <summary>
    /// Instrument
    /// </summary>
    public Symbol Instrument { get; private set; }

    /// <summary>
    /// Account
    /// </summary>
    public Account Account { get; private set; }

    /// <summary>
    /// Netting type comes from the instrument when it defines one, otherwise from the account, and
    /// is Undefined when neither is known.
    /// </summary>
    private NettingType CurrentNettingType
    {
        get
        {
            if (Instrument is not null && Instrument.NettingType != NettingType.Undefined)
                return Instrument.NettingType;

            return Account?.NettingType ?? NettingType.Undefined;
        }
    }

    /// <summary>
    /// Net PnL Asset
    /// </summary>
    public Asset AssetNet { get; private set; }

    /// <summary>
    /// Gross PnL Asset
    /// </summary>
    public Asset AssetGross { get; private set; }

    /// <summary>
    /// Recalculate Data
    /// </summary>
    public void Recalculate(Symbol instr, Account acc)
    {
        // Every value is reset before the early returns below, so a missing instrument, account or
        // position leaves all tiles null or false rather than showing stale figures.
        ClearData();
        Instrument = instr;
        Account = acc;

        if (Instrument is null || Account is null)
            return; // not enough data for recalculation
        if (Instrument.State == BusinessObjectState.Deleted)
            return; // instrument was deleted

        // Only positions of this connection and account that match the instrument are aggregated;
        // for example, two buy positions of 1 and 3 lots both count toward one long total.
        var positions = Core.Instance.Positions.Where(a => a.ConnectionId == Account.ConnectionId &&
            a.Account.Id == Account.Id && Instrument.IsCorrectSymbolForTradingObject(a))
            .ToList();

        if (positions is null || positions.Count == 0)
            return;

        // Open prices are accumulated as price times quantity so they can later be divided into a
        // quantity-weighted average.
        double longQty = 0, shortQty = 0, openPriceLong = 0, openPriceShort = 0, profit = 0, gross = 0, profitTicks = 0;
        bool hasProfit = false, hasGross = false;

        foreach (var position in positions)
        {
            if (position.Side == Side.Buy)
            {
                longQty += position.Quantity;
                openPriceLong += position.OpenPrice * position.Quantity;
            }
            else
            {
                shortQty += position.Quantity;
                openPriceShort += position.OpenPrice * position.Quantity;
            }
            profitTicks += position.GrossPnLTicks;

            if (position.NetPnL is not null)
            {
                hasProfit = true;
                // When several positions carry PnL, the asset of the last one seen is kept, so the
                // sums assume all share one currency.
                AssetNet = position.NetPnL.Asset;
                profit += position.NetPnL.Value;
            }

            if (position.GrossPnL is not null)
            {
                hasGross = true;
                AssetGross = position.GrossPnL.Asset;
                gross += position.GrossPnL.Value;
            }

            // The last non-NaN liquidation price wins; NaN means the position reports none and
            // leaves the previous value.
            if (!double.IsNaN(position.LiquidationPrice))
                LiquidationPrice = position.LiquidationPrice;
        }

        double netQty = longQty - shortQty;
        NetQty = netQty;

        // Outside one-position netting, the direction flags follow the sign of the net quantity;
        // long and short quantities are filled only in one-position mode and stay null otherwise.
        if (CurrentNettingType != NettingType.OnePosition)
        {
            AllInShort = netQty < 0.0D;
            AllInLong = netQty > 0.0D;
        }
        else
        {
            AllInShort = shortQty > 0.0D && longQty == 0.0D;
            AllInLong = longQty > 0.0D && shortQty == 0.0D;
            ShortQTY = (decimal)shortQty;
            LongQTY = (decimal)longQty;
        }

        // In points mode ticks are scaled by tick size, for example 8 ticks at 0.25 show as 2.
        if (global::TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers.ScalperFormatting.OffsetLabelsMode == OffsetModeView.Points)
        {
            PLByTicks = profitTicks * Instrument.TickSize;
        }
        else
        {
            PLByTicks = profitTicks;
        }

        if (hasProfit)
            PLNetByCurrency = profit;

        if (hasGross)
            PLGrossByCurrency = gross;

        // Average open price is weighted over both sides combined, for example long 2 at 100 and
        // short 1 at 103 gives (200 + 103) / 3 = 101.
        if (netQty != 0.0D)
            AverageOpenPrice = (openPriceShort + openPriceLong) / (longQty + shortQty);

        // Break-even divides by net quantity, so a flat net position returns here and leaves
        // BreakEven null.
        if (NetQty is 0.0D)
            return;

        // Long cost minus short proceeds over net quantity, for example long 2 at 100 and short 1
        // at 103 gives (200 - 103) / 1 = 97.
        BreakEven = (openPriceLong - openPriceShort) / NetQty;

        // A negative break-even price is dropped and shown as not available.
        if (BreakEven < 0)
            BreakEven = null;
    }

    private void ClearData()
    {
        PLNetByCurrency = null;
        PLGrossByCurrency = null;
        PLByTicks = null;
        NetQty = null;
        LongQTY = null;
        ShortQTY = null;
        AverageOpenPrice = null;
        BreakEven = null;
        LiquidationPrice = null;
        AllInShort = false;
        AllInLong = false;
    }
}
