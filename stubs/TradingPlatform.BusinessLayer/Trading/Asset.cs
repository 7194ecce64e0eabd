// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Globalization;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The currency that prices and profits are counted in.</summary>
    public class Asset
    {
        internal Asset(string name, int precision)
        {
            this.Name = name;
            this.Precision = precision;
        }

        public string Name { get; }

        /// <summary>How many decimals amounts of this currency have.</summary>
        public int Precision { get; }

        /// <summary>The smallest change of an amount.</summary>
        public double MinimumChange => Math.Pow(10, -this.Precision);

        /// <summary>The amount, to this currency's precision.</summary>
        public string FormatPrice(double value) => value.ToString("N" + this.Precision, CultureInfo.InvariantCulture);

        public string FormatPriceWithCurrency(double value) => string.IsNullOrEmpty(this.Name) ? this.FormatPrice(value) : this.FormatPrice(value) + " " + this.Name;
    }
}
