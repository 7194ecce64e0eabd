// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class PnLItem
    {
        internal PnLItem(double value, Asset asset)
        {
            this.Value = value;
            this.Asset = asset;
        }

        public double Value { get; }

        public Asset Asset { get; }

        public static implicit operator double(PnLItem item) => item?.Value ?? double.NaN;

        public string Format() => this.Asset.FormatPriceWithCurrency(this.Value);

        /// <summary>The amount without its currency.</summary>
        public string FormatValue() => this.Asset.FormatPrice(this.Value);
    }
}
