/*
 * Defines the two-point Fibonacci time extension drawing and the settings a user can edit on it.
 * The constructor fixes the point count and a fixed-right billet, InitBlock seeds the extension
 * levels, and the Settings pair turns fields into setting items and back. The getter builds fresh
 * items from the current field values on every read. The setter first lets the base class consume
 * its own entries, then copies back only the keys it finds and leaves every other field untouched.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;

    // Fibonacci Time Extension Tool
    // defined by two points.
    /// <summary>
    /// Data cache tool - <see cref="DrawingType.FibonacciTimeExtension"/>, required 2 points.
    /// </summary>
    public class FibonacciTimeExtensionDataCacheTool : BaseFibonacciDataCacheTool
    {
        public override DrawingType Type => DrawingType.FibonacciTimeExtension;
        /// <summary>
        /// Chooses between the Percent and None display formats; it starts at Percent and is
        /// changed only through the "Value" setting below.
        /// </summary>
        public DataFormat dataFormat = DataFormat.Percent;

        public FibonacciTimeExtensionDataCacheTool()
        {
            BilletPosition = DrawingBilletPosition.FixedRight;
            // Two points, matching both MinPointsCount and MaxPointsCount.
            InitPoints(2);
        }

        protected override void InitBlock()
        {
            base.InitBlock();
            // Base initialisation runs first, then these percentage levels are added; each level
            // after 100 is the sum of the two before it: 100 + 61.8 = 161.8, 161.8 + 100 = 261.8,
            // 261.8 + 161.8 = 423.6 and 423.6 + 261.8 = 685.4.
            InitFibLines(new double[] { 61.8, 100.0, 161.8, 261.8, 423.6, 685.4 });
        }

        public override int MaxPointsCount => 2;
        public override int MinPointsCount => 2;

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> list = base.Settings;

                List<SelectItem> format = new List<SelectItem>() {
                    new SelectItem(loc._("Percentage"), (int)DataFormat.Percent),
                    new SelectItem(loc._("Value"), (int)DataFormat.None)
                };

                // The relation points at the "Value" selector and at the item whose value is
                // DataFormat.None; First cannot throw here because that item was just added to
                // format. Font, Colors and Position carry this relation, while Format itself does
                // not.
                SettingItemRelation withOrWithout = new SettingItemRelationEnability("Value", new object[] { format.First(a => (int)a.Value == (int)DataFormat.None) });

                list.Add(new SettingItemFont("Font", this.Font, 32)
                {
                    Text = loc._("Font"),
                    Relation = withOrWithout
                });

                // Foreground and background are edited as one pair: Color1 maps to FontColor and
                // Color2 to BilletColor, and the setter reads them back in the same order.
                list.Add(new SettingItemPairColor("Colors", new PairColor(this.FontColor, this.BilletColor, loc._("foreground"), loc._("Background")), 33)
                {
                    Text = loc._("Colors"),
                    Relation = withOrWithout
                });

                


                List<SelectItem> position = new List<SelectItem>() {
                    new SelectItem(loc._("Left billet"), (int)DrawingBilletPosition.FixedLeft),
                    new SelectItem(loc._("Right billet"), (int)DrawingBilletPosition.FixedRight),
                    new SelectItem(loc._("Floating left"), (int)DrawingBilletPosition.FloatingLeft),
                    new SelectItem(loc._("Floating right"), (int)DrawingBilletPosition.FloatingRight)
                };

                // GetItemByValue selects the entry matching the current BilletPosition, so a new
                // tool opens with Right billet selected, as set in the constructor.
                list.Add(new SettingItemSelectorLocalized("Billet", position.GetItemByValue((int)this.BilletPosition), position, 31)
                {
                    Text = loc._("Position"),
                    Relation = withOrWithout
                });

                list.Add(new SettingItemSelectorLocalized("Value", format.GetItemByValue((int)this.dataFormat), format, 29)
                {
                    Text = loc._("Format")
                });

                return list;
            }

            set
            {
                base.Settings = value;

                var settings = new SettingsHolder(value);

                // Each key is optional: a missing key leaves its field as it is, and a value of
                // another type makes the cast throw InvalidCastException.
                if (settings.TryGetValue("Font", out SettingItem fontSetting))
                    this.Font = (System.Drawing.Font)fontSetting.Value;

                if (settings.TryGetValue("Colors", out SettingItem colorsSetting))
                {
                    var colors = (PairColor)colorsSetting.Value;

                    this.FontColor = colors.Color1;
                    this.BilletColor = colors.Color2;
                }

                if (settings.TryGetValue("Billet", out SettingItem positionSetting))
                {
                    SelectItem selectedPosition = (SelectItem)positionSetting.Value;
                    this.BilletPosition = (DrawingBilletPosition)selectedPosition.Value;
                }

                if (settings.TryGetValue("Value", out SettingItem formatSetting))
                {
                    SelectItem selectedFormat = (SelectItem)formatSetting.Value;
                    this.dataFormat = (DataFormat)selectedFormat.Value;
                }
            }
        }
    }
}
