using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A line that keeps a set angle: the first point anchors it, the second gives its length.
    /// </summary>
    public class LineAngleDataCacheTool : LineDataCacheTool
    {
        public override DrawingType Type => DrawingType.LineAngle;

        /// <summary>
        /// Angle of the line in degrees, counter-clockwise from the time axis.
        /// </summary>
        public double Angle { get; set; } = 45;

        /// <summary>
        /// Without an angle the line follows its second point freely.
        /// </summary>
        public bool NoAngle { get; set; }

        public LineAngleDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                list.Add(new SettingItemBoolean("NoAngle", this.NoAngle, 5) { Text = loc._("Free angle") });
                list.Add(new SettingItemDouble("Angle", this.Angle, 6) { Text = loc._("Angle"), Minimum = -360, Maximum = 360, Increment = 1, DecimalPlaces = 0 });
                return list;
            }
            set
            {
                base.Settings = value;
                var settings = new SettingsHolder(value);
                if (settings.TryGetValue("NoAngle", out SettingItem noAngle))
                    this.NoAngle = (bool)noAngle.Value;
                if (settings.TryGetValue("Angle", out SettingItem angle))
                    this.Angle = (double)angle.Value;
            }
        }
    }
}
