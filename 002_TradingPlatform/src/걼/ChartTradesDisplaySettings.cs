/*
 * Holds the look of trade markers and trade labels on a chart: marker color, label colors, marker
 * size and fonts. Each color or size property rebuilds the brush, pen or font that goes with it
 * when it is assigned, so renderers can read ready drawing objects. The Settings getter turns the
 * current state into setting items for an editor. The Settings setter reads the edited items back
 * by key and raises VisibleChanged. OnThemeChanged resets every value except Visible to defaults
 * taken from the current theme.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걼
{
    internal class ChartTradesDisplaySettings : TradingPlatform.BusinessLayer.ICustomizable, TradingPlatform.PresentationLayer.Plugins.IThemeChanged
    {
        /// <summary>
        /// These three sizes are the only choices the marker size selector offers, and GetLineWidth
        /// maps each of them to a pen width.
        /// </summary>
        private const int SmallMarkerSize = 12;
        private const int MediumMarkerSize = 18;
        private const int LargeMarkerSize = 24;
        /// <summary>
        /// Assigning Visible directly raises no event; VisibleChanged is raised only from the
        /// Settings setter.
        /// </summary>
        private bool visible;

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }

        /// <summary>
        /// Each color field is paired with a brush or pen field that the matching property setter
        /// replaces whenever the color is assigned.
        /// </summary>
        private System.Drawing.Color arrowMarkerColor;
        private System.Drawing.Pen linePen;
        private System.Drawing.Brush arrowMarkerBrush;
        private System.Drawing.Color buyBilletBackColor;
        private System.Drawing.Brush buyBilletBackBrush;
        private System.Drawing.Color buyBilletTextColor;
        private System.Drawing.Brush buyBilletTextBrush;
        private System.Drawing.Color sellBilletBackColor;
        private System.Drawing.Brush sellBilletBackBrush;
        private System.Drawing.Color sellBilletTextColor;
        private System.Drawing.Brush sellBilletTextBrush;
        /// <summary>
        /// The field stays 0 until TradeMarkerSize is first assigned, and GetLineWidth treats 0
        /// like any unlisted size and returns 1.
        /// </summary>
        private int tradeMarkerSize;
        private System.Drawing.Font tradeMarkerIconFont;
        private System.Drawing.Font tradeBilletFont;

        public System.Drawing.Color ArrowMarkerColor
        {
            get
            {
                return this.arrowMarkerColor;
            }
            // The pen width comes from TradeMarkerSize at the moment the color is assigned.
            // Changing the size later does not rebuild the pen, so the size must be set before the
            // color for the width to match it.
            private set
            {
                this.arrowMarkerColor = value;

                this.LinePen = new System.Drawing.Pen(value, this.GetLineWidth());
                this.ArrowMarkerBrush = new System.Drawing.SolidBrush(value);
            }
        }

        public System.Drawing.Pen LinePen
        {
            get
            {
                return this.linePen;
            }
            private set
            {
                this.linePen = value;
            }
        }

        public System.Drawing.Brush ArrowMarkerBrush
        {
            get
            {
                return this.arrowMarkerBrush;
            }
            private set
            {
                this.arrowMarkerBrush = value;
            }
        }

        public System.Drawing.Color BuyBilletBackColor
        {
            get
            {
                return this.buyBilletBackColor;
            }
            private set
            {
                this.buyBilletBackColor = value;
                this.BuyBilletBackBrush = new System.Drawing.SolidBrush(value);
            }
        }

        public System.Drawing.Brush BuyBilletBackBrush
        {
            get
            {
                return this.buyBilletBackBrush;
            }
            private set
            {
                this.buyBilletBackBrush = value;
            }
        }

        public System.Drawing.Color BuyBilletTextColor
        {
            get
            {
                return this.buyBilletTextColor;
            }
            private set
            {
                this.buyBilletTextColor = value;
                BuyBilletTextBrush = new System.Drawing.SolidBrush(value);
            }
        }

        public System.Drawing.Brush BuyBilletTextBrush
        {
            get
            {
                return this.buyBilletTextBrush;
            }
            private set
            {
                this.buyBilletTextBrush = value;
            }
        }

        public System.Drawing.Color SellBilletBackColor
        {
            get
            {
                return this.sellBilletBackColor;
            }
            private set
            {
                this.sellBilletBackColor = value;
                SellBilletBackBrush = new System.Drawing.SolidBrush(value);
            }
        }

        public System.Drawing.Brush SellBilletBackBrush
        {
            get
            {
                return this.sellBilletBackBrush;
            }
            private set
            {
                this.sellBilletBackBrush = value;
            }
        }

        public System.Drawing.Color SellBilletTextColor
        {
            get
            {
                return this.sellBilletTextColor;
            }
            private set
            {
                this.sellBilletTextColor = value;
                SellBilletTextBrush = new System.Drawing.SolidBrush(value);
            }
        }

        public System.Drawing.Brush SellBilletTextBrush
        {
            get
            {
                return this.sellBilletTextBrush;
            }
            private set
            {
                this.sellBilletTextBrush = value;
            }
        }

        public int TradeMarkerSize
        {
            get
            {
                return this.tradeMarkerSize;
            }
            // Only the icon font is rebuilt here, copying family, style and unit from
            // ChartIconsFont12 but using this value as the size. The arrow pen keeps its old width
            // until ArrowMarkerColor is assigned again.
            private set
            {
                this.tradeMarkerSize = value;

                this.TradeMarkerIconFont = new System.Drawing.Font(Fonts.ChartIconsFont12.FontFamily, value, TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.ChartIconsFont12.Style, TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.ChartIconsFont12.Unit);
            }
        }

        public System.Drawing.Font TradeMarkerIconFont
        {
            get
            {
                return this.tradeMarkerIconFont;
            }
            private set
            {
                this.tradeMarkerIconFont = value;
            }
        }

        public System.Drawing.Font TradeBilletFont
        {
            get
            {
                return this.tradeBilletFont;
            }
            private set
            {
                this.tradeBilletFont = value;
            }
        }

        /// <summary>
        /// The argument is the item's WasChangedManually flag, which lets handlers tell a user edit
        /// from a programmatic load.
        /// </summary>
        internal event System.Action<bool> VisibleChanged;

        /// <summary>
        /// Only two enum members are used here: Marker shows just the marker, and MarkerAndLabel
        /// also shows the label.
        /// </summary>
        private ChartTradingToolsTradeBilletDisplayType billetDisplayType;

        /// <summary>
        /// Maps a bool onto the two display types, so any enum value other than MarkerAndLabel
        /// reads back as false.
        /// </summary>
        public bool ShowTradeBillets
        {
            get
            {
                return this.billetDisplayType == ChartTradingToolsTradeBilletDisplayType.MarkerAndLabel;
            }
            set
            {
                if (value)
                {
                    this.billetDisplayType = ChartTradingToolsTradeBilletDisplayType.MarkerAndLabel;
                }
                else
                {
                    this.billetDisplayType = ChartTradingToolsTradeBilletDisplayType.Marker;
                }
            }
        }

        /// <summary>
        /// Builds a fresh list on every read, so editing the returned items does not change this
        /// object until the list is assigned back through the setter.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                List<SettingItem> l = new List<SettingItem>();
 
                // One relation object is shared by every item after the switcher. It ties them to
                // the switcher's key and the value true, so the editor can hide them while the
                // display is switched off.
                SettingItemRelationVisibility visiblityByEnabled = new SettingItemRelationVisibility(j.ll.겹갽(), true);

                l.Add(new SettingItemBooleanSwitcher(j.ll.겹갽(), this.Visible, 20)
                {
                    Text = loc._(j.ll.겹겎(), null, j.ll.겹겁()),
                });

                l.Add(new SettingItemColor(j.ll.겹겏(), this.ArrowMarkerColor, 30)
                {
                    Text = loc._(j.ll.겹겤(), null, j.ll.겹겁()),
                    ColorText = loc._(j.ll.걤걃(), null, j.ll.겹겁()),
                    Relation = visiblityByEnabled
                });

                // The current choice is wrapped in a SelectItem holding the enum cast to int. The
                // setter casts that int back to the enum.
                l.Add(new SettingItemSelectorLocalized(j.ll.겹걦(), new SelectItem(j.ll.걁(), (int)this.billetDisplayType), 
                    new List<SelectItem>()
                    {
                        new SelectItem(loc._(j.ll.겹격(), null, j.ll.겹겁()), (int)ChartTradingToolsTradeBilletDisplayType.Marker),
                        new SelectItem(loc._(j.ll.겹걛(), null, j.ll.겹겁()), (int)ChartTradingToolsTradeBilletDisplayType.MarkerAndLabel),
                    },
                    32)
                {
                    Text = loc._(j.ll.겹걅(), null, j.ll.겹겁()),
                    Relation = visiblityByEnabled,
                });

                // The stored size goes into the selector as is. For example, a size of 18
                // preselects the medium option, and the setter reads 18 back out of the selected
                // SelectItem.
                l.Add(new SettingItemSelectorLocalized(j.ll.겱겍(), new SelectItem(j.ll.걁(), this.TradeMarkerSize),
                    new List<SelectItem>()
                    {
                        new SelectItem(loc._(j.ll.겹겑(), null, j.ll.겹겁()), SmallMarkerSize),
                        new SelectItem(loc._(j.ll.겹갿(), null, j.ll.겹겁()), MediumMarkerSize),
                        new SelectItem(loc._(j.ll.겹걐(), null, j.ll.겹겁()), LargeMarkerSize),
                    },
                    35)
                {
                    Text = loc._(j.ll.겹겟(), null, j.ll.겹겁()),
                    Relation = visiblityByEnabled,
                });

                // Color1 carries the text color and Color2 the background, the same order the
                // setter uses when it reads the pair back.
                l.Add(new SettingItemPairColor(j.ll.겹겼(), new PairColor(this.BuyBilletTextColor, this.BuyBilletBackColor, loc._(j.ll.걧(), null, j.ll.겹겁()), loc._(j.ll.것(), null, j.ll.겹겁())), 40)
                {
                    Text = loc._(j.ll.겹걣(), null, j.ll.겹겁()),
                    Relation = visiblityByEnabled
                });

                l.Add(new SettingItemPairColor(j.ll.겹걂(), new PairColor(this.SellBilletTextColor, this.SellBilletBackColor, loc._(j.ll.걧(), null, j.ll.겹겁()), loc._(j.ll.것(), null, j.ll.겹겁())), 40)
                {
                    Text = loc._(j.ll.겹겧(), null, j.ll.겹겁()),
                    Relation = visiblityByEnabled
                });

                l.Add(new SettingItemFont(j.ll.겹겸(), this.TradeBilletFont, 50)
                {
                    Text = loc._(j.ll.걨(), null, j.ll.겹겁()),
                    Relation = visiblityByEnabled
                });

                return l;
            }
            set
            {
                // Turns the incoming items into a dictionary keyed by item name. Any key that is
                // missing leaves its property unchanged.
                Dictionary<string, SettingItem> settings = new SettingsHolder(value);
                // The type pattern skips an item whose value is not a bool instead of throwing.
                if (settings.TryGetValue(j.ll.겹갽(), out var item) && item.Value is bool visibleValue)
                {
                    this.Visible = visibleValue;
                    this.VisibleChanged?.Invoke(item.WasChangedManually);
                }

                if (settings.TryGetValue(j.ll.겹겼(), out item) && item.Value is PairColor pc)
                {
                    this.BuyBilletTextColor = pc.Color1;
                    this.BuyBilletBackColor = pc.Color2;
                }

                if (settings.TryGetValue(j.ll.겹걂(), out item) && item.Value is PairColor pc2)
                {
                    this.SellBilletTextColor = pc2.Color1;
                    this.SellBilletBackColor = pc2.Color2;
                }

                // This uses a direct unboxing cast, unlike the pattern checks above, so a value
                // that is not a Color throws InvalidCastException. The pen width follows the
                // marker size already stored, because the size key is read only further down.
                if (settings.TryGetValue(j.ll.겹겏(), out item))
                {
                    this.ArrowMarkerColor = (System.Drawing.Color)item.Value;
                }

                if (settings.TryGetValue(j.ll.겹겸(), out item))
                {
                    this.TradeBilletFont = (System.Drawing.Font)item.Value;
                }

                // Any int is accepted, not just 12, 18 or 24. For example, 20 gives a 20-unit icon
                // font and a line width of 1 the next time the arrow color is assigned.
                if (settings.TryGetValue(j.ll.겱겍(), out item))
                {
                    this.TradeMarkerSize = (int)((SelectItem)item.Value).Value;
                }

                // The display type goes through ShowTradeBillets, so any value other than
                // MarkerAndLabel collapses to Marker.
                if (settings.TryGetValue(j.ll.겹걦(), out item))
                {
                    var selectType = (ChartTradingToolsTradeBilletDisplayType)((SelectItem)item.Value).Value;

                    this.ShowTradeBillets = selectType == ChartTradingToolsTradeBilletDisplayType.MarkerAndLabel;
                }
            }
        }
        
        /// <summary>
        /// Colors come from the current theme, and Visible is left untouched. The arrow color is
        /// assigned before the marker size, so its pen width follows the size stored before this
        /// call. For example, a previous size of 24 gives width 2 even though the size becomes 12.
        /// </summary>
        public void OnThemeChanged()
         {
             this.ArrowMarkerColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

             this.BuyBilletBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
             this.BuyBilletTextColor = ThemeManager.Instance.CurrentTheme.BuyColor;

             this.SellBilletBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
             this.SellBilletTextColor = ThemeManager.Instance.CurrentTheme.SellColor;

             // The label font family comes from j.ll and is sized at 12 points.
             this.TradeBilletFont = new System.Drawing.Font(j.ll.걞(), 12, FontStyle.Regular, GraphicsUnit.Point);
             this.TradeMarkerSize = SmallMarkerSize;

             // Assigns the field directly, which has the same effect as setting ShowTradeBillets
             // to false.
             this.billetDisplayType = ChartTradingToolsTradeBilletDisplayType.Marker;
         }

         /// <summary>
         /// Maps the marker size to the arrow pen width: 12 gives 1, 18 and 24 give 2, and any
         /// other value, including the initial 0, gives 1.
         /// </summary>
         private float GetLineWidth()
         {
             switch (this.TradeMarkerSize)
             {
                 case 12:
                     return 1;
                 case 18:
                     return 2;
                 case 24:
                     return 2;

                 default:
                     return 1;
             }
         }
         
    }
}
