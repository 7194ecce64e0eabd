/*
 * Keeps a two-point line and the format of its label, and carries both the format and the ray type
 * through the settings list. The getter appends a format selector and one checkbox for each ray.
 * The setter applies the base settings, reads the format back, then rebuilds the ray type from the
 * new settings.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A line between two points; its label can show the line's angle.
    /// </summary>
    public class LineDataCacheTool : DataCacheTool
    {
        /// <summary>
        /// The format selector holds these values as int and the setter casts them back, so the
        /// enum and the selector items must stay in step.
        /// </summary>
        public enum DataFormat
        {
            None = 0,
            Degree = 1
        }

        public override DrawingType Type => DrawingType.Line;

        public DataFormat dataFormat = DataFormat.None;

        /// <summary>
        /// Sets the billet position to FloatingRight and allocates the two points that the minimum
        /// and maximum counts both require.
        /// </summary>
        public LineDataCacheTool()
        {
            BilletPosition = DrawingBilletPosition.FloatingRight;
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                var format = new List<SelectItem>
                {
                    new SelectItem(loc._("None"), (int)DataFormat.None),
                    new SelectItem(loc._("Angle"), (int)DataFormat.Degree)
                };
                list.Add(new SettingItemSelectorLocalized("Value", format.GetItemByValue((int)this.dataFormat), format, 5) { Text = loc._("Format") });
                // The rays, which the drawing toolbar's extend buttons switch.
                list.Add(new SettingItemBoolean(StringTable.BackwardRayKey(), this.RayType == DrawingRayType.LeftRay || this.RayType == DrawingRayType.DoubleRay, 3) { Text = loc._(Constants.ShowLeft, comment: Constants.Tools) });
                // A double ray ticks both boxes, and a left or right ray ticks only its own; any
                // other ray type leaves both unticked.
                list.Add(new SettingItemBoolean(StringTable.ForwardRayKey(), this.RayType == DrawingRayType.RightRay || this.RayType == DrawingRayType.DoubleRay, 3) { Text = loc._(Constants.ShowRight, comment: Constants.Tools) });
                return list;
            }
            set
            {
                base.Settings = value;
                if (new SettingsHolder(value).TryGetValue("Value", out SettingItem formatSetting) && formatSetting.Value is SelectItem selected)
                    this.dataFormat = (DataFormat)selected.Value;
                this.RayType = GetRayType(value, this.RayType);
            }
        }
    }
}
