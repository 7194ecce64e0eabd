/*
 * Defines the one-point Gann line drawing and adds a single "Mirrored" boolean to the settings
 * inherited from BaseGannDataCacheTool. The getter appends an item built from the inherited
 * mirrored field, and the setter passes the list to the base before reading that key back.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;

    // Gann Line Tool
    // defined by single point.
    /// <summary>
    /// Data cache tool - <see cref="DrawingType.GannLine"/>, required 1 point.
    /// </summary>
    public class GannLineDataCacheTool : BaseGannDataCacheTool
    {
        public override DrawingType Type => DrawingType.GannLine;

        public GannLineDataCacheTool()
        {
            // One point, matching both MinPointsCount and MaxPointsCount.
            InitPoints(1);
        }

        public override int MaxPointsCount => 1;
        public override int MinPointsCount => 1;

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> list = base.Settings;

                list.Add(new SettingItemBoolean("Mirrored", this.mirrored, 1)
                {
                    Text = loc._("Mirrored")
                });

                return list;
            }

            set
            {
                base.Settings = value;

                var settings = new SettingsHolder(value);

                // Without a "Mirrored" entry the flag keeps its current value; with one, a
                // non-bool value makes the cast throw.
                if (settings.TryGetValue("Mirrored", out SettingItem mirroredSetting))
                {
                    this.mirrored = (bool)mirroredSetting.Value;
                }
            }
        }
    }
}
