/*
 * Flags for additional scalper item types, written as binary literals; BestBid | Last is
 * 0b_0000_0101, or 5.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    using System;

    [Flags]
    public enum ScalperDataItemAdditionalType
    {
        None = 0b_0000_0000,
        BestBid = 0b_0000_0001,
        BestAsk = 0b_0000_0010,
        Last = 0b_0000_0100,
        High =  0b_0000_1000,
        Low  =  0b_0001_0000,
        Vwap = 0b_0010_0000
    }
}
