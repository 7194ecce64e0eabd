// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class SettingItemDouble : SettingItemNumber<double>
    {
        private int? decimalPlaces;

        public SettingItemDouble(string name, double value, int sortIndex = 0)
            : base(name, value, double.MinValue, double.MaxValue, 1d, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Double;

        /// <summary>
        /// Digits shown after the point; until set, as many as the increment has.
        /// </summary>
        public int DecimalPlaces
        {
            get => this.decimalPlaces ?? Utils.CoreMath.GetValuePrecision((decimal)this.Increment);
            set
            {
                if (this.decimalPlaces != value)
                {
                    this.decimalPlaces = value;
                    this.OnPropertyChanged(nameof(this.DecimalPlaces));
                }
            }
        }
    }
}
