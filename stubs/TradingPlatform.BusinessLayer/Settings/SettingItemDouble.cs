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
        /// Digits shown after the point; until set, as many as the increment or the value has.
        /// </summary>
        public int DecimalPlaces
        {
            get => this.decimalPlaces ?? System.Math.Max(Precision(this.Increment), Precision((double)this.Value));
            set
            {
                if (this.decimalPlaces != value)
                {
                    this.decimalPlaces = value;
                    this.OnPropertyChanged(nameof(this.DecimalPlaces));
                }
            }
        }

        private static int Precision(double number) =>
            double.IsNaN(number) || double.IsInfinity(number) || System.Math.Abs(number) > 1e15 ? 0 : Utils.CoreMath.GetValuePrecision((decimal)number);
    }
}
