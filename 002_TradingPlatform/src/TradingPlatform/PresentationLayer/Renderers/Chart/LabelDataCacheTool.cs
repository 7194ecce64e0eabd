/*
 * Keeps the corner and the two pixel offsets of a text label and carries them through the settings
 * list. The getter appends a corner selector and two integer fields to the text tool's settings.
 * The setter applies the base settings first, then reads those three values back by their keys.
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
    /// A text label fixed to a corner of the window (0 top left, 1 top right, 2 bottom left,
    /// 3 bottom right), at a distance in pixels from its edges.
    /// </summary>
    public class LabelDataCacheTool : TextDataCacheTool
    {
        public override DrawingType Type => DrawingType.Label;

        /// <summary>
        /// Both offsets start at 10 pixels, and their setting fields accept values from 0 to 10000.
        /// </summary>
        public int XDistance { get; set; } = 10;

        public int YDistance { get; set; } = 10;

        /// <summary>
        /// Defaults to 0, the top-left corner; the selector item's value, 0 to 3, is stored here
        /// unchanged.
        /// </summary>
        public int CornerNum { get; set; }

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                var corners = new List<SelectItem>
                {
                    new SelectItem(loc._("Top left"), 0),
                    new SelectItem(loc._("Top right"), 1),
                    new SelectItem(loc._("Bottom left"), 2),
                    new SelectItem(loc._("Bottom right"), 3)
                };
                list.Add(new SettingItemSelectorLocalized("Corner", corners.GetItemByValue(this.CornerNum), corners, 40) { Text = loc._("Corner") });
                list.Add(new SettingItemInteger("XDistance", this.XDistance, 41) { Text = loc._("X distance"), Minimum = 0, Maximum = 10000 });
                list.Add(new SettingItemInteger("YDistance", this.YDistance, 42) { Text = loc._("Y distance"), Minimum = 0, Maximum = 10000 });
                return list;
            }
            set
            {
                base.Settings = value;
                var settings = new SettingsHolder(value);
                // A key that is absent, or a corner value that is not a SelectItem, leaves the
                // current value unchanged.
                if (settings.TryGetValue("Corner", out SettingItem corner) && corner.Value is SelectItem selected)
                    this.CornerNum = (int)selected.Value;
                if (settings.TryGetValue("XDistance", out SettingItem x))
                    this.XDistance = (int)x.Value;
                if (settings.TryGetValue("YDistance", out SettingItem y))
                    this.YDistance = (int)y.Value;
            }
        }
    }
}
