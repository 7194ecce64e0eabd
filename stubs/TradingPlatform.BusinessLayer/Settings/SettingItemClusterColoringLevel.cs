// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// One level of a cluster colouring: its value is the level (bounds and colours), edited
    /// with the numeric limits given here.
    /// </summary>
    public class SettingItemClusterColoringLevel : SettingItem
    {
        public SettingItemClusterColoringLevel(string name, object value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.ClusterColoringLevels;

        public int NumericPrecision { get; set; }

        public decimal Minimum { get; set; } = decimal.MinValue;

        public decimal Maximum { get; set; } = decimal.MaxValue;

        public decimal Increment { get; set; } = 1m;

        /// <summary>
        /// The level has a second (right) colour.
        /// </summary>
        public bool WithRightColor { get; set; }
    }
}
