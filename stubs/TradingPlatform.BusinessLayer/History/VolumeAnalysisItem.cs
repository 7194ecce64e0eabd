// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The volumes of a bar (or of one price level of it): bought and sold size, trades of each side, the
    /// delta and its extremes as the trades came in, and the range of prices traded.
    /// </summary>
    public class VolumeAnalysisItem : IVolumeAnalysisItem
    {
        public double Volume { get; private set; }

        public double BuyVolume { get; private set; }

        public double SellVolume { get; private set; }

        public double Delta => this.BuyVolume - this.SellVolume;

        public int Trades { get; private set; }

        public int BuyTrades { get; private set; }

        public int SellTrades { get; private set; }

        public double MaxDelta { get; private set; }

        public double MinDelta { get; private set; }

        /// <summary>Delta summed from the last reset (see CumulativeDeltaReset) to the end of this item.</summary>
        public double CumulativeDelta { get; internal set; }

        public double High { get; private set; } = double.NaN;

        public double Low { get; private set; } = double.NaN;

        /// <summary>Price level with the most volume (set on a bar's total).</summary>
        public double POC { get; internal set; } = double.NaN;

        public double GetValue(VolumeAnalysisField field)
        {
            switch (field)
            {
                case VolumeAnalysisField.Total:
                case VolumeAnalysisField.TotalVolume:
                case VolumeAnalysisField.TotalVolumeSum:
                case VolumeAnalysisField.VolumeOrTicks:
                case VolumeAnalysisField.BuySellVolume:
                case VolumeAnalysisField.GTradedQty:
                    return this.Volume;
                case VolumeAnalysisField.Trade:
                case VolumeAnalysisField.TotalTrades:
                case VolumeAnalysisField.TradesCount:
                    return this.Trades;
                case VolumeAnalysisField.TotalDelta:
                case VolumeAnalysisField.BarDelta:
                case VolumeAnalysisField.VolumeDelta:
                case VolumeAnalysisField.DeltaCandle:
                case VolumeAnalysisField.DeltaProfile:
                case VolumeAnalysisField.GDelta:
                    return this.Delta;
                case VolumeAnalysisField.AskVolume:
                case VolumeAnalysisField.GAsk:
                    return this.BuyVolume;
                case VolumeAnalysisField.BidVolume:
                case VolumeAnalysisField.GBid:
                    return this.SellVolume;
                case VolumeAnalysisField.AskTrades:
                    return this.BuyTrades;
                case VolumeAnalysisField.BidTrades:
                    return this.SellTrades;
                case VolumeAnalysisField.AskVolumePerCent:
                case VolumeAnalysisField.BuyPercentage:
                case VolumeAnalysisField.PercentAsk:
                    return Percent(this.BuyVolume, this.Volume);
                case VolumeAnalysisField.BidVolumePerCent:
                case VolumeAnalysisField.PercentBid:
                    return Percent(this.SellVolume, this.Volume);
                case VolumeAnalysisField.DeltaPercent:
                case VolumeAnalysisField.PercentDeltaTotalFromTotal:
                    return Percent(this.Delta, this.Volume);
                case VolumeAnalysisField.PercentDeltaSellFromTotal:
                    return Percent(-this.Delta, this.Volume);
                case VolumeAnalysisField.RatioAskAgainstBid:
                    return this.SellVolume == 0 ? double.NaN : this.BuyVolume / this.SellVolume;
                case VolumeAnalysisField.RatioBidAgainstAsk:
                    return this.BuyVolume == 0 ? double.NaN : this.SellVolume / this.BuyVolume;
                case VolumeAnalysisField.MaxDelta:
                    return this.MaxDelta;
                case VolumeAnalysisField.MinDelta:
                    return this.MinDelta;
                case VolumeAnalysisField.AvgDelta:
                    return this.Trades == 0 ? 0 : this.Delta / this.Trades;
                case VolumeAnalysisField.CumulativeDelta:
                case VolumeAnalysisField.CumulDelta:
                case VolumeAnalysisField.Cumulative:
                case VolumeAnalysisField.VolumeCumulativeDelta:
                    return this.CumulativeDelta;
                case VolumeAnalysisField.High:
                    return this.High;
                case VolumeAnalysisField.Low:
                    return this.Low;
                case VolumeAnalysisField.POC:
                    return this.POC;
                default:
                    // Fields the stand-in connection has no data for (open interest, delayed and
                    // quote-side quantities, delta histories).
                    return double.NaN;
            }
        }

        /// <summary>Adds one trade; buy says which side was the aggressor (null: unknown, counts only in the volume).</summary>
        internal void Add(double price, double size, bool? buy)
        {
            this.Volume += size;
            this.Trades++;
            if (buy == true)
            {
                this.BuyVolume += size;
                this.BuyTrades++;
            }
            else if (buy == false)
            {
                this.SellVolume += size;
                this.SellTrades++;
            }
            this.MaxDelta = Math.Max(this.MaxDelta, this.Delta);
            this.MinDelta = Math.Min(this.MinDelta, this.Delta);
            if (double.IsNaN(this.High) || price > this.High) this.High = price;
            if (double.IsNaN(this.Low) || price < this.Low) this.Low = price;
        }

        /// <summary>Adds another item's volumes (its delta extremes are taken as seen from this item's delta).</summary>
        internal void Add(VolumeAnalysisItem other)
        {
            double delta = this.Delta;
            this.MaxDelta = Math.Max(this.MaxDelta, delta + other.MaxDelta);
            this.MinDelta = Math.Min(this.MinDelta, delta + other.MinDelta);
            this.Volume += other.Volume;
            this.BuyVolume += other.BuyVolume;
            this.SellVolume += other.SellVolume;
            this.Trades += other.Trades;
            this.BuyTrades += other.BuyTrades;
            this.SellTrades += other.SellTrades;
            this.CumulativeDelta = other.CumulativeDelta;
            if (!double.IsNaN(other.High) && (double.IsNaN(this.High) || other.High > this.High)) this.High = other.High;
            if (!double.IsNaN(other.Low) && (double.IsNaN(this.Low) || other.Low < this.Low)) this.Low = other.Low;
        }

        private static double Percent(double part, double whole) => whole == 0 ? 0 : part / whole * 100;
    }
}
