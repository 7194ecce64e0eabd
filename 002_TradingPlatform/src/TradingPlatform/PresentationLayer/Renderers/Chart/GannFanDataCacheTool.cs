/*
 * Defines the two-point Gann fan drawing with a mirrored flag, label font and colors, and a choice
 * between two label formats held in a nested enum. The Settings getter rebuilds its setting items
 * from the current fields on each read. The setter first hands the whole list to the base class,
 * then copies back only the keys that are present. Font and Colors share one relation bound to the
 * "Value" format selector.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;

    // Gann Fan Tool
    // defined by two points.
    /// <summary>
    /// Data cache tool - <see cref="DrawingType.GannFan"/>, required 2 points.
    /// </summary>
    public class GannFanDataCacheTool : BaseGannDataCacheTool
    {
        public override DrawingType Type => DrawingType.GannFan;
        /// <summary>
        /// Uses the nested DataFormat enum declared at the end of this class, so Angles here is 1
        /// and None is 0.
        /// </summary>
        public DataFormat dataFormat = DataFormat.Angles;

        public GannFanDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MaxPointsCount => 2;
        public override int MinPointsCount => 2;

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> list = base.Settings;

                // The "Percentage" entry carries DataFormat.None and the "Value" entry carries
                // DataFormat.Angles; the selector and the setter work with these integer values,
                // not with the labels.
                List<SelectItem> format = new List<SelectItem>() {
                    new SelectItem(loc._("Percentage"), (int)DataFormat.None),
                    new SelectItem(loc._("Value"), (int)DataFormat.Angles)
                };

                // Built from the item holding DataFormat.Angles, which First finds as the second
                // entry of format; Mirrored and Format are added without this relation.
                SettingItemRelation withOrWithout = new SettingItemRelationEnability("Value", new object[] { format.First(a => (int)a.Value == (int)DataFormat.Angles) });

                // Exposes the mirrored field inherited from BaseGannDataCacheTool; the setter
                // casts its value straight back to bool.
                list.Add(new SettingItemBoolean("Mirrored", this.mirrored, 1)
                {
                    Text = loc._("Mirrored")
                });

                list.Add(new SettingItemFont("Font", this.Font, 31)
                {
                    Text = loc._("Font"),
                    Relation = withOrWithout
                });

                list.Add(new SettingItemPairColor("Colors", new PairColor(this.FontColor, this.BilletColor, loc._("foreground"), loc._("Background")), 32)
                {
                    Text = loc._("Colors"),
                    Relation = withOrWithout
                });

                

                list.Add(new SettingItemSelectorLocalized("Value", format.GetItemByValue((int)this.dataFormat), format, 7)
                {
                    Text = loc._("Format")
                });

                return list;
            }

            set
            {
                base.Settings = value;

                var settings = new SettingsHolder(value);

                if (settings.TryGetValue("Mirrored", out SettingItem mirroredSetting))
                {
                    this.mirrored = (bool)mirroredSetting.Value;
                }

                if (settings.TryGetValue("Font", out SettingItem fontSetting))
                    this.Font = (System.Drawing.Font)fontSetting.Value;

                if (settings.TryGetValue("Colors", out SettingItem colorsSetting))
                {
                    var colors = (PairColor)colorsSetting.Value;

                    this.FontColor = colors.Color1;
                    this.BilletColor = colors.Color2;
                }

                if (settings.TryGetValue("Value", out SettingItem formatSetting))
                {
                    // The selected SelectItem holds the enum's integer value, which is cast back
                    // to the nested DataFormat.
                    SelectItem selectedFormat = (SelectItem)formatSetting.Value;
                    this.dataFormat = (DataFormat)selectedFormat.Value;
                }
            }
        }

        public enum DataFormat
        {
            None = 0,
            Angles = 1
        }
    }
}
