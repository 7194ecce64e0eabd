using System;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer
{
    /// <summary>
    /// The anchor points of a drawing as a setting: each point is its time (ticks) and price, as
    /// they were when the setting was made (a copy: a copied drawing keeps them while the drawing
    /// moves). The editor shows the first PointsInitialized of them and rounds prices with
    /// FindVariableTick.
    /// </summary>
    public class SettingitemPoints : SettingItem
    {
        public SettingitemPoints(string name, double[][] value, int sortIndex = 0)
            : base(name, value?.Select(point => (double[])point.Clone()).ToArray(), sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Point;

        /// <summary>
        /// How many of the points the user has placed.
        /// </summary>
        public int PointsInitialized { get; set; }

        /// <summary>
        /// The tick size rule for a price, from the drawing's symbol.
        /// </summary>
        public Func<double, VariableTick> FindVariableTick { get; set; }

        /// <summary>
        /// Whether the editor lets the user change the prices (a vertical line has none to change).
        /// </summary>
        public bool EnablePriceSelection { get; set; } = true;
    }
}
