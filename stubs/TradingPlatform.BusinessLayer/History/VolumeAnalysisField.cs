// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A value that volume analysis gives for a bar or a price level.</summary>
    public enum VolumeAnalysisField
    {
        None,
        Trade,
        Total,
        TotalVolume,
        TotalTrades,
        TotalDelta,
        TotalVolumeSum,
        VolumeOrTicks,
        TradesCount,
        VolumeDelta,
        VolumeCumulativeDelta,
        CumulativeDelta,
        CumulDelta,
        Cumulative,
        MaxDelta,
        MinDelta,
        AvgDelta,
        BarDelta,
        DeltaPercent,
        DeltaCandle,
        DeltaProfile,
        DeltaH1,
        DeltaH2,
        DeltaH3,
        BuySellVolume,
        AskVolume,
        BidVolume,
        AskVolumePerCent,
        BidVolumePerCent,
        AskTrades,
        BidTrades,
        BuyPercentage,
        PercentAsk,
        PercentBid,
        PercentDeltaSellFromTotal,
        PercentDeltaTotalFromTotal,
        RatioAskAgainstBid,
        RatioBidAgainstAsk,
        PAQ,
        PAQTrades,
        RAQ,
        RAQTrades,
        PCQ,
        RCQ,
        TotalVolumeDelayed,
        TotalTradesDelayed,
        OpenInterest,
        POC,
        PoC = POC,
        High,
        Low,
        GTradedQty,
        GDelta,
        GAsk,
        GBid,

        // One field under two names: the cells ask for Volume, Trades, Delta, BuyVolume and
        // SellVolume, which the field pickers and the value formatter name as below.
        Volume = TotalVolume,
        Trades = TotalTrades,
        Delta = DeltaCandle,
        Buy = AskVolume,
        Sell = BidVolume,
        BuyVolume = AskVolume,
        SellVolume = BidVolume,
        Ask = AskVolume,
        Bid = BidVolume,
    }

    public static class VolumeAnalysisFieldExtensions
    {
        /// <summary>The field's name as shown to the user.</summary>
        public static string LocalizedName(this VolumeAnalysisField field) => field.ToString();
    }
}
