// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>An alert on a profit and loss: when it reaches TargetValue on Symbol.</summary>
    public class PnlAlertItem : IEquatable<PnlAlertItem>
    {
        public PnlAlertItem()
        {
        }

        public PnlAlertItem(PnlAlertItem source)
        {
            this.Symbol = source.Symbol;
            this.TargetValue = source.TargetValue;
            this.IsChecked = source.IsChecked;
            this.Increment = source.Increment;
            this.Precision = source.Precision;
        }

        public Symbol Symbol { get; set; }

        public double TargetValue { get; set; }

        public bool IsChecked { get; set; }

        public double Increment { get; set; }

        public int Precision { get; set; }

        public bool Equals(PnlAlertItem other) => other != null && other.Symbol == this.Symbol && other.TargetValue == this.TargetValue;

        public override bool Equals(object obj) => this.Equals(obj as PnlAlertItem);

        public override int GetHashCode() => (this.Symbol?.GetHashCode() ?? 0) ^ this.TargetValue.GetHashCode();
    }
}
