/*
 * Defines the one-point horizontal line drawing, with an optional left ray, a label format, free
 * custom text, line style and billet placement. The constructor sets a floating-right billet and
 * one point, and InitBlock restricts selection to the Y axis. The Settings getter builds setting
 * items from the current fields on every read. The setter hands the list to the base class first,
 * then copies back each of its own keys that is present, so a partial list changes only the
 * matching fields.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;

    // Horizontal line, horizontal ray tool
    // defined by only one point.
    /// <summary>
    /// Data cache tool - <see cref="DrawingType.HorizontalLine"/>, required 1 point.
    /// </summary>
    public class HorizontalLineDataCacheTool : DataCacheTool
    {
        public override DrawingType Type =>  DrawingType.HorizontalLine;

        /// <summary>
        /// Shown in settings under the key "Left ray"; it stays false until that setting turns it
        /// on.
        /// </summary>
        public bool LeftRay;
        public DataFormat dataFormat = DataFormat.Price;
        /// <summary>
        /// Starts as an empty string, so a tool whose settings never carried "Custom text" holds no
        /// text rather than null.
        /// </summary>
        private string customText = string.Empty;

        public string CustomText
        {
            get => this.customText;
            set
            {
                this.customText = value;
            }
        }

        public HorizontalLineDataCacheTool()
        {
            BilletPosition = DrawingBilletPosition.FloatingRight;

            InitPoints(1);
        }

        protected override void InitBlock()
        {
            base.InitBlock();

            // Set after base.InitBlock, so it overrides whatever selection mode that call leaves.
            this.SelectionMode = DrawingSelectionMode.Y;
        }

        public override int MinPointsCount => 1;
        public override int MaxPointsCount => 1;

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> list = base.Settings;

                List<SelectItem> format = new List<SelectItem>() {
                    new SelectItem("Percentage", (int)DataFormat.None),
                    new SelectItem("Instrument Price", (int)DataFormat.Price)
                };

                // Bound to the "Value" selector and to the item carrying DataFormat.Price. Font,
                // Colors and Position carry this relation, while Left ray, Options, Format and
                // Custom text do not.
                SettingItemRelation withOrWithout = new SettingItemRelationEnability("Value", new object[] { format.First(a => (int)a.Value == (int)DataFormat.Price) });

                list.Add(new SettingItemBoolean("Left ray", LeftRay, 3)
                {
                    Text = loc._("Show ray down")
                });

                list.Add(new SettingItemFont("Font", Font, 32)
                {
                    Text = loc._("Font"),
                    Relation = withOrWithout
                });

                // Only the line style travels through this item: the check box, color and numeric
                // parts are switched off, and the setter reads back LineStyle alone into StyleRay.
                list.Add(new SettingItemLineOptions("Options", new LineOptions()
                {
                    WithCheckBox = false,
                    WithColor = false,
                    WithNumeric = false,
                    LineStyle = this.StyleRay
                }, 4)
                {
                    Text = loc._("Options")
                });

                list.Add(new SettingItemPairColor("Colors", new PairColor(this.FontColor, this.BilletColor, loc._("foreground"), loc._("Background")), 32)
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

                // The current BilletPosition picks the selected entry, so a new tool opens on
                // Floating right, as set in the constructor.
                list.Add(new SettingItemSelectorLocalized("Billet", position.GetItemByValue((int)this.BilletPosition), position, 31)
                {
                    Text = loc._("Position"),
                    Relation = withOrWithout
                });

                list.Add(new SettingItemSelectorLocalized("Value", format.GetItemByValue((int)this.dataFormat), format, 5)
                {
                    Text = loc._("Format")
                });

                list.Add(new SettingItemString("Custom text", this.CustomText, 0)
                {
                    Text = loc._("Custom text")
                });

                return list;
            }

            set
            {
                base.Settings = value;

                var settings = new SettingsHolder(value);

                if (settings.TryGetValue("Left ray", out SettingItem leftRaySetting))
                {
                    this.LeftRay = (bool)leftRaySetting.Value;
                }

                if (settings.TryGetValue("Font", out SettingItem fontSetting))
                    this.Font = (System.Drawing.Font)fontSetting.Value;

                if (settings.TryGetValue("Options", out SettingItem optionsSetting))
                    this.StyleRay = ((LineOptions)optionsSetting.Value).LineStyle;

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

                if (settings.TryGetValue("Custom text", out SettingItem customTextSetting))
                {
                    // The value is turned into text with ToString, so it must not be null when the
                    // key is present.
                    this.CustomText = customTextSetting.Value.ToString();
                }

            }
        }

        /// <summary>
        /// Inside this class the name DataFormat resolves to this nested enum, so dataFormat
        /// defaults to Price, which is 1.
        /// </summary>
        public enum DataFormat
        {
            None = 0,
            Price = 1
        }
    }
}
