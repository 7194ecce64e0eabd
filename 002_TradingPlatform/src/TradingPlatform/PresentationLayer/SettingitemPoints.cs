namespace TradingPlatform.PresentationLayer
{
    using System;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// The points of a drawing as a setting: one row per point, the time in ticks at 0 and the
    /// price at 1. Only the first PointsInitialized rows are placed points that the editor shows.
    /// </summary>
    public class SettingitemPoints : SettingItem
    {
        public SettingitemPoints(string name, double[][] value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Point;

        public int PointsInitialized { get; set; }

        /// <summary>
        /// The symbol's tick size at a price, so a price typed in the editor is rounded to it.
        /// </summary>
        public Func<double, VariableTick> FindVariableTick { get; set; }

        /// <summary>
        /// False for drawings placed by time only: the editor then offers no price.
        /// </summary>
        public bool EnablePriceSelection { get; set; } = true;
    }
}
