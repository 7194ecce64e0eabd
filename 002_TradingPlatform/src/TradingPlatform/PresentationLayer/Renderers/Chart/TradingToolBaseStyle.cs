/*
 * Holds the shared visual style of a chart trading tool: colors, fonts, visibility switches, and
 * the GDI+ brushes and pens built from them for buy and sell plates, price labels, price-scale
 * markers and price lines. The constructor sets defaults and then calls OnThemeChanged, which
 * fills the theme-driven colors from the current theme; calling it later overwrites those colors
 * again. The Settings getter turns the current state into named setting items whose keys all begin
 * with UniqueId, and the setter reads items back by the same keys. Marker and price-line color
 * setters rebuild their brush or pen, so renderers reading the internal properties get drawing
 * objects that match the colors.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer.Plugins;

    /// <summary>
    /// The base tool style
    /// </summary>
    public abstract class TradingToolBaseStyle : ICustomizable, IThemeChanged
    {
        /// <summary>
        /// Prefix for every setting key this class builds and reads, so two tools with different
        /// ids can keep their values in one settings list without clashing.
        /// </summary>
        private readonly string uniqueId;

        /// <summary>
        /// Written and read only through the Visible property; Settings stores it under the
        /// "_Visible" key.
        /// </summary>
        private bool visible;

        /// <summary>
        /// The ColorResource fields are created once in the constructor and never replaced. The
        /// theme and the Settings setter change only their Color, so anything holding one of these
        /// objects sees the new color.
        /// </summary>
        private ColorResource buyPlateStyle;

        private ColorResource sellPlateStyle;

        private ColorResource buyPlateHoverStyle;

        private ColorResource sellPlateHoverStyle;

        private ColorResource plateBackgroundStyle;

        /// <summary>
        /// Replaced as a whole object by the Settings setter, unlike the ColorResource fields,
        /// which are changed in place.
        /// </summary>
        private Font plateTextFont;

        private ColorResource buyPlateTextStyle;

        private ColorResource sellPlateTextStyle;

        private ColorResource buyPlateTextHoverStyle;

        private ColorResource sellPlateTextHoverStyle;

        private bool showPriceLabel;

        private Font priceLabelFont;

        private ColorResource priceLabelBackgroundStyle;

        private ColorResource priceLabelTextStyle;

        private bool showPriceScaleMarker;

        private Color buyPriceScaleMarkerColor;

        /// <summary>
        /// Cached brush for buyPriceScaleMarkerColor. The color setter replaces it, so it always
        /// matches the color last assigned through the property.
        /// </summary>
        private SolidBrush buyPriceScaleMarkerBrush;

        private Color sellPriceScaleMarkerColor;

        private SolidBrush sellPriceScaleMarkerBrush;

        private Font priceScaleMarkerFont;

        private Color buyPriceScaleMarkerFontColor;

        private SolidBrush buyPriceScaleMarkerFontBrush;

        private Color sellPriceScaleMarkerFontColor;

        private SolidBrush sellPriceScaleMarkerFontBrush;

        private bool showPriceLine;

        private Color buyPriceLineColor;

        private Color sellPriceLineColor;

        private LineStyle priceLineStyle;

        private int priceLineWidth;

        /// <summary>
        /// Stays null until the first UpdateBuyPriceLinePen call. The price-line setters treat null
        /// as "must build" even when the new value equals the stored one.
        /// </summary>
        private Pen buyPriceLinePen;

        private Pen sellPriceLinePen;

        /// <summary>
        /// Readonly and not assigned in this class's constructor.
        /// </summary>
        private readonly string localizedVisibleSettingText;

        /// <summary>
        /// Group with an empty title and sort index 10. It holds the tool-level Visible switch and
        /// is exposed to derived styles so their own items can join the same group.
        /// </summary>
        protected readonly SettingItemSeparatorGroup generalSeparatorGroup;

        /// <summary>
        /// Relation built on the "_Visible" key with the value true. Items that carry it are tied
        /// to the tool-level visibility switch made in Settings.
        /// </summary>
        protected readonly SettingItemRelationVisibility visibilityRelation;

        /// <summary>
        /// Unique id - serialization key
        /// </summary>
        public virtual string UniqueId
        {
            // Virtual, and the constructor reads it while building visibilityRelation. An override
            // therefore runs before the derived constructor body and must not depend on fields
            // that body sets.
            get
            {
                return uniqueId;
            }
        }

        /// <summary>
        /// Visibility of the tool on chart
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }

            set
            {
                visible = value;
            }
        }

        /// <summary>
        /// The internal style properties below are what renderers read. Their private setters allow
        /// only this class to swap a ColorResource or font. Callers outside this class change
        /// colors through the returned objects.
        /// </summary>
        internal ColorResource BuyPlateStyle
        {
            get
            {
                return buyPlateStyle;
            }

            private set
            {
                buyPlateStyle = value;
            }
        }

        internal ColorResource SellPlateStyle
        {
            get
            {
                return sellPlateStyle;
            }

            private set
            {
                sellPlateStyle = value;
            }
        }

        internal ColorResource BuyPlateHoverStyle
        {
            get
            {
                return buyPlateHoverStyle;
            }

            private set
            {
                buyPlateHoverStyle = value;
            }
        }

        internal ColorResource SellPlateHoverStyle
        {
            get
            {
                return sellPlateHoverStyle;
            }

            private set
            {
                sellPlateHoverStyle = value;
            }
        }

        internal ColorResource PlateBackgroundStyle
        {
            get
            {
                return plateBackgroundStyle;
            }

            private set
            {
                plateBackgroundStyle = value;
            }
        }

        internal Font PlateTextFont
        {
            get
            {
                return plateTextFont;
            }

            private set
            {
                plateTextFont = value;
            }
        }

        internal ColorResource BuyPlateTextStyle
        {
            get
            {
                return buyPlateTextStyle;
            }

            private set
            {
                buyPlateTextStyle = value;
            }
        }

        internal ColorResource SellPlateTextStyle
        {
            get
            {
                return sellPlateTextStyle;
            }

            private set
            {
                sellPlateTextStyle = value;
            }
        }

        internal ColorResource BuyPlateTextHoverStyle
        {
            get
            {
                return buyPlateTextHoverStyle;
            }

            private set
            {
                buyPlateTextHoverStyle = value;
            }
        }

        internal ColorResource SellPlateTextHoverStyle
        {
            get
            {
                return sellPlateTextHoverStyle;
            }

            private set
            {
                sellPlateTextHoverStyle = value;
            }
        }

        /// <summary>
        /// Unlike most style properties, the three Show flags have internal setters, so other types
        /// in the assembly can toggle them directly.
        /// </summary>
        internal bool ShowPriceLabel
        {
            get
            {
                return showPriceLabel;
            }

            set
            {
                showPriceLabel = value;
            }
        }

        internal Font PriceLabelFont
        {
            get
            {
                return priceLabelFont;
            }

            private set
            {
                priceLabelFont = value;
            }
        }

        internal ColorResource PriceLabelBackgroundStyle
        {
            get
            {
                return priceLabelBackgroundStyle;
            }

            private set
            {
                priceLabelBackgroundStyle = value;
            }
        }

        internal ColorResource PriceLabelTextStyle
        {
            get
            {
                return priceLabelTextStyle;
            }

            private set
            {
                priceLabelTextStyle = value;
            }
        }

        internal bool ShowPriceScaleMarker
        {
            get
            {
                return showPriceScaleMarker;
            }

            set
            {
                showPriceScaleMarker = value;
            }
        }

        internal Color BuyPriceScaleMarkerColor
        {
            get
            {
                return buyPriceScaleMarkerColor;
            }

            // Each assignment creates a new SolidBrush, even when the color is unchanged, so the
            // brush and the color never drift apart.
            set
            {
                buyPriceScaleMarkerColor = value;
                BuyPriceScaleMarkerBrush = new SolidBrush(value);
            }
        }

        internal SolidBrush BuyPriceScaleMarkerBrush
        {
            get
            {
                return buyPriceScaleMarkerBrush;
            }

            private set
            {
                buyPriceScaleMarkerBrush = value;
            }
        }

        internal Color SellPriceScaleMarkerColor
        {
            get
            {
                return sellPriceScaleMarkerColor;
            }

            // Same pairing as the buy marker: the sell brush is recreated on every assignment.
            set
            {
                sellPriceScaleMarkerColor = value;
                SellPriceScaleMarkerBrush = new SolidBrush(value);
            }
        }

        internal SolidBrush SellPriceScaleMarkerBrush
        {
            get
            {
                return sellPriceScaleMarkerBrush;
            }

            private set
            {
                sellPriceScaleMarkerBrush = value;
            }
        }

        internal Font PriceScaleMarkerFont
        {
            get
            {
                return priceScaleMarkerFont;
            }

            private set
            {
                priceScaleMarkerFont = value;
            }
        }

        internal Color BuyPriceScaleMarkerFontColor
        {
            get
            {
                return buyPriceScaleMarkerFontColor;
            }

            // Font color for text drawn on the buy price-scale marker. The matching brush is
            // rebuilt here in the same way.
            set
            {
                buyPriceScaleMarkerFontColor = value;
                BuyPriceScaleMarkerFontBrush = new SolidBrush(value);
            }
        }

        internal SolidBrush BuyPriceScaleMarkerFontBrush
        {
            get
            {
                return buyPriceScaleMarkerFontBrush;
            }

            private set
            {
                buyPriceScaleMarkerFontBrush = value;
            }
        }

        internal Color SellPriceScaleMarkerFontColor
        {
            get
            {
                return sellPriceScaleMarkerFontColor;
            }

            // Rebuilds the sell marker font brush on every assignment.
            set
            {
                sellPriceScaleMarkerFontColor = value;
                SellPriceScaleMarkerFontBrush = new SolidBrush(value);
            }
        }

        internal SolidBrush SellPriceScaleMarkerFontBrush
        {
            get
            {
                return sellPriceScaleMarkerFontBrush;
            }

            private set
            {
                sellPriceScaleMarkerFontBrush = value;
            }
        }

        internal bool ShowPriceLine
        {
            get
            {
                return showPriceLine;
            }

            set
            {
                showPriceLine = value;
            }
        }

        internal Color BuyPriceLineColor
        {
            get
            {
                return buyPriceLineColor;
            }

            set
            {
                // Skips the rebuild only when a pen already exists and the color is unchanged. The
                // first assignment from OnThemeChanged always builds the pen, because the pen is
                // still null then.
                if (BuyPriceLinePen is not null && buyPriceLineColor == value)
                    return;

                buyPriceLineColor = value;
                UpdateBuyPriceLinePen();
            }
        }

        internal Color SellPriceLineColor
        {
            get
            {
                return sellPriceLineColor;
            }

            set
            {
                // Same guard as the buy side: rebuild unless a pen exists and the color is equal.
                if (SellPriceLinePen is not null && sellPriceLineColor == value)
                    return;

                sellPriceLineColor = value;
                UpdateSellPriceLinePen();
            }
        }

        internal LineStyle PriceLineStyle
        {
            get
            {
                return priceLineStyle;
            }

            set
            {
                // Style is shared by both pens, so the early return needs both pens to exist.
                // Otherwise both are rebuilt. Example: with both pens built and style Solid,
                // assigning Solid returns at once; assigning any other style rebuilds both pens.
                if (BuyPriceLinePen is not null && SellPriceLinePen is not null && priceLineStyle == value)
                    return;

                priceLineStyle = value;
                UpdateBuyPriceLinePen();
                UpdateSellPriceLinePen();
            }
        }

        internal int PriceLineWidth
        {
            get
            {
                return priceLineWidth;
            }

            set
            {
                // Width is shared by both pens. Example: with pens built at width 1, assigning 1
                // is a no-op, while assigning 2 stores 2 and rebuilds both pens at width 2.
                if (BuyPriceLinePen is not null && SellPriceLinePen is not null && priceLineWidth == value)
                    return;

                priceLineWidth = value;
                UpdateBuyPriceLinePen();
                UpdateSellPriceLinePen();
            }
        }

        /// <summary>
        /// Derived from buyPriceLineColor, priceLineWidth and priceLineStyle. It is only set
        /// through UpdateBuyPriceLinePen.
        /// </summary>
        internal Pen BuyPriceLinePen
        {
            get
            {
                return buyPriceLinePen;
            }

            private set
            {
                buyPriceLinePen = value;
            }
        }

        internal Pen SellPriceLinePen
        {
            get
            {
                return sellPriceLinePen;
            }

            private set
            {
                sellPriceLinePen = value;
            }
        }

        /// <summary>
        /// Default name of the visibility settings in the settings window
        /// </summary>
        public virtual string LocalizedVisibleSettingText
        {
            get
            {
                return localizedVisibleSettingText;
            }
        }

        /// <summary>
        /// Base style of tool
        /// </summary>
        /// <param name="uniqueId">Serialization key of the tool</param>
        public TradingToolBaseStyle(string uniqueId)
        {
            // Must be assigned first, because the next lines read UniqueId to build the "_Visible"
            // relation key.
            this.uniqueId = uniqueId;

            // Empty title, sort index 10.
            this.generalSeparatorGroup = new("", 10);
            this.visibilityRelation = new SettingItemRelationVisibility(UniqueId + "_Visible", true);

            // Every ColorResource is created here, before OnThemeChanged sets its Color.
            // OnThemeChanged assigns through these objects and would fail if any were null.
            BuyPlateStyle = new ColorResource();
            SellPlateStyle = new ColorResource();
            BuyPlateHoverStyle = new ColorResource();
            SellPlateHoverStyle = new ColorResource();
            PlateBackgroundStyle = new ColorResource();
            // Plate, price label and marker fonts all start as 10-pixel regular Segoe UI.
            // GraphicsUnit.Pixel sizes them in pixels rather than points.
            PlateTextFont = new("Segoe UI", 10, FontStyle.Regular, GraphicsUnit.Pixel);
            BuyPlateTextStyle = new ColorResource();
            SellPlateTextStyle = new ColorResource();
            BuyPlateTextHoverStyle = new ColorResource();
            SellPlateTextHoverStyle = new ColorResource();
            ShowPriceLabel = true;
            PriceLabelFont = new("Segoe UI", 10, FontStyle.Regular, GraphicsUnit.Pixel);
            PriceLabelTextStyle = new ColorResource();
            PriceLabelBackgroundStyle = new ColorResource();
            ShowPriceScaleMarker = true;
            PriceScaleMarkerFont = new("Segoe UI", 10, FontStyle.Regular, GraphicsUnit.Pixel);
            ShowPriceLine = true;
            // Width and style are written to the fields directly, not through the properties, so
            // no pen is built yet with a default color. The pens are first built inside
            // OnThemeChanged, where the line colors are assigned and these values are read.
            priceLineWidth = 1;
            priceLineStyle = LineStyle.Solid;
            // Fills all theme-dependent colors. This builds both marker brushes, both marker font
            // brushes and both price-line pens. The pens get width 1 and solid style from the
            // fields set just above.
            OnThemeChanged();
        }

        /// <summary>
        /// Serializer
        /// </summary>
        public virtual IList<SettingItem> Settings
        {
            get
            {
                // Each get builds a fresh list from the current values. Editing the returned items
                // does not change this style until the list is passed back to the setter.
                var settings = new List<SettingItem>();

                // Tool visibility switch at sort index 10 in the general group. Its key matches
                // visibilityRelation, so the plate and Show items below are tied to it.
                settings.Add(new SettingItemBooleanSwitcher(UniqueId + "_Visible", Visible, 10)
                {
                    Text = LocalizedVisibleSettingText,
                    SeparatorGroup = this.generalSeparatorGroup,
                });

                // Plate items share one untitled group with sort index 20. The items inside use
                // sort indices 20 to 50.
                var plateStyle = new SettingItemSeparatorGroup("", 20);
                settings.Add(new SettingItemColor(UniqueId + "_PlateBackgroundStyle", PlateBackgroundStyle.Color, 20)
                {
                    Text = loc._("Background"),
                    ColorText = loc._("Color"),
                    SeparatorGroup = plateStyle,
                    Relation = this.visibilityRelation,
                });

                // PairColor carries buy as Color1 and sell as Color2. The setter reads them back
                // in the same order.
                settings.Add(new SettingItemPairColor(UniqueId + "_PlateStyle", new PairColor(BuyPlateStyle.Color, SellPlateStyle.Color, loc._("Buy"), loc._("Sell")), 30)
                {
                    Text = loc._("BuyAndSellPlate"),
                    SeparatorGroup = plateStyle,
                    Relation = this.visibilityRelation,
                });

                settings.Add(new SettingItemPairColor(UniqueId + "_PlateHoverStyle", new PairColor(BuyPlateHoverStyle.Color, SellPlateHoverStyle.Color, loc._("Buy"), loc._("Sell")), 35)
                {
                    Text = loc._("BuyAndSellPlateHover"),
                    SeparatorGroup = plateStyle,
                    Relation = this.visibilityRelation,
                });

                settings.Add(new SettingItemPairColor(UniqueId + "_PlateTextStyle", new PairColor(BuyPlateTextStyle.Color, SellPlateTextStyle.Color, loc._("Buy"), loc._("Sell")), 40)
                {
                    Text = loc._("BuyAndSellPlateText"),
                    SeparatorGroup = plateStyle,
                    Relation = this.visibilityRelation,
                });

                settings.Add(new SettingItemPairColor(UniqueId + "_PlateTextHoverStyle", new PairColor(BuyPlateTextHoverStyle.Color, SellPlateTextHoverStyle.Color, loc._("Buy"), loc._("Sell")), 50)
                {
                    Text = loc._("BuyAndSellPlateTextHover"),
                    SeparatorGroup = plateStyle,
                    Relation = this.visibilityRelation,
                });

                // Relation keyed on the ShowPriceLabel switch with the value true. It is attached
                // to the label's background, font and text color items, not to the switch itself.
                var priceLabelRelation = new SettingItemRelationVisibility(UniqueId + "_ShowPriceLabel", true);
                var priceLabelStyle = new SettingItemSeparatorGroup("", 30);

                // The switch itself hangs on the tool-level visibilityRelation, so the label
                // options form a two-level chain: tool visibility, then ShowPriceLabel.
                settings.Add(new SettingItemBoolean(UniqueId + "_ShowPriceLabel", ShowPriceLabel, 60)
                {
                    Text = loc._("ShowPriceLabel"),
                    SeparatorGroup = priceLabelStyle,
                    Relation = visibilityRelation,
                });

                settings.Add(new SettingItemColor(UniqueId + "_PriceLabelBackgroundColor", PriceLabelBackgroundStyle.Color, 65)
                {
                    Text = loc._("Background"),
                    ColorText = loc._("Color"),
                    SeparatorGroup = priceLabelStyle,
                    Relation = priceLabelRelation,
                });

                // VisibilityMode.OnlyValueParameters is passed to the font item, so the editor
                // gets the Font with that mode applied.
                settings.Add(new SettingItemFont(UniqueId + "_PriceLabelFont", PriceLabelFont, 70)
                {
                    Text = loc._("Font"),
                    SeparatorGroup = priceLabelStyle,
                    Relation = priceLabelRelation,
                    VisibilityMode = VisibilityMode.OnlyValueParameters,
                });

                settings.Add(new SettingItemColor(UniqueId + "_PriceLabelTextColor", PriceLabelTextStyle.Color, 80)
                {
                    Text = loc._("FontColor"),
                    ColorText = loc._("Color"),
                    SeparatorGroup = priceLabelStyle,
                    Relation = priceLabelRelation,
                });

                // Marker items follow the same pattern as the price label: a Show switch tied to
                // tool visibility, and detail items tied to this relation.
                var priceScaleRelation = new SettingItemRelationVisibility(UniqueId + "_ShowPriceScaleMarker", true);
                var priceScaleStyle = new SettingItemSeparatorGroup("", 40);

                settings.Add(new SettingItemBoolean(UniqueId + "_ShowPriceScaleMarker", ShowPriceScaleMarker, 90)
                {
                    Text = loc._("ShowPriceScaleMarker"),
                    SeparatorGroup = priceScaleStyle,
                    Relation = visibilityRelation,
                });

                settings.Add(new SettingItemPairColor(UniqueId + "_PriceScaleMarkerColor", new PairColor(
                    BuyPriceScaleMarkerColor,
                    SellPriceScaleMarkerColor,
                    loc._("Buy"),
                    loc._("Sell")), 100)
                {
                    Text = loc._("Markers"),
                    SeparatorGroup = priceScaleStyle,
                    Relation = priceScaleRelation,
                });

                settings.Add(new SettingItemFont(UniqueId + "_PriceScaleMarkerFont", PriceScaleMarkerFont, 110)
                {
                    Text = loc._("Font"),
                    SeparatorGroup = priceScaleStyle,
                    Relation = priceScaleRelation,
                    VisibilityMode = VisibilityMode.OnlyValueParameters,
                });

                settings.Add(new SettingItemPairColor(UniqueId + "_PriceScaleMarkerFontColor", new PairColor(
                    BuyPriceScaleMarkerFontColor,
                    SellPriceScaleMarkerFontColor,
                    loc._("Buy"),
                    loc._("Sell")), 120)
                {
                    Text = loc._("FontColor"),
                    SeparatorGroup = priceScaleStyle,
                    Relation = priceScaleRelation,
                });

                // The local priceLineStyle here is a separator group (sort index 50) and hides the
                // field of the same name only inside this getter.
                var priceLineRelation = new SettingItemRelationVisibility(UniqueId + "_ShowPriceLine", true);
                var priceLineStyle = new SettingItemSeparatorGroup("", 50);

                settings.Add(new SettingItemBoolean(UniqueId + "_ShowPriceLine", ShowPriceLine, 130)
                {
                    Text = loc._("ShowPriceLine"),
                    SeparatorGroup = priceLineStyle,
                    Relation = visibilityRelation,
                });

                // The line options carry only width and style. WithCheckBox and WithColor are
                // false because visibility and the buy/sell colors have their own items.
                settings.Add(new SettingItemLineOptions(UniqueId + "_PriceLineStyle", new LineOptions()
                {
                    Width = PriceLineWidth,
                    LineStyle = PriceLineStyle,
                    WithCheckBox = false,
                    WithColor = false,
                }, 140)
                {
                    Text = loc._("LineStyle"),
                    SeparatorGroup = priceLineStyle,
                    Relation = priceLineRelation,
                });

                // Buy/sell colors of the price lines, stored under "_PriceLineColor". The setter
                // sends them through the color properties, which rebuild the pens.
                settings.Add(new SettingItemPairColor(UniqueId + "_PriceLineColor", new PairColor(
                    BuyPriceLineColor,
                    SellPriceLineColor,
                    loc._("Buy"),
                    loc._("Sell")), 150)
                {
                    Text = loc._("FontColor"),
                    SeparatorGroup = priceLineStyle,
                    Relation = priceLineRelation,
                });

                // Sort indices run 10 to 150 across groups 10 to 50, which fixes the order of
                // items within and between groups.
                return settings;
            }

            set
            {
                try
                {
                    // Wraps the incoming list so each value can be looked up by its full key.
                    var dic = new SettingsHolder(value);

                    // Every key is optional and its value is type-checked. A missing key or a
                    // value of another type leaves the current setting unchanged.
                    if (dic.TryGetValue(UniqueId + "_Visible", out SettingItem item))
                    {
                        if (item.Value is bool visible)
                        {
                            this.Visible = visible;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PlateBackgroundStyle", out item))
                    {
                        if (item.Value is Color color)
                        {
                            // Changes the shared ColorResource in place rather than swapping the
                            // object.
                            this.PlateBackgroundStyle.Color = color;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PlateStyle", out item))
                    {
                        if (item.Value is PairColor pairColor)
                        {
                            // Color1 goes to buy and Color2 to sell, matching the order the getter
                            // built them in.
                            this.BuyPlateStyle.Color = pairColor.Color1;
                            this.SellPlateStyle.Color = pairColor.Color2;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PlateHoverStyle", out item))
                    {
                        if (item.Value is PairColor pairColor)
                        {
                            this.BuyPlateHoverStyle.Color = pairColor.Color1;
                            this.SellPlateHoverStyle.Color = pairColor.Color2;
                        }
                    }

                    // PlateTextFont is replaced only through the "_PlateFont" key.
                    if (dic.TryGetValue(UniqueId + "_PlateFont", out item))
                    {
                        if (item.Value is Font font)
                        {
                            this.PlateTextFont = font;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PlateTextStyle", out item))
                    {
                        if (item.Value is PairColor pairColor)
                        {
                            this.BuyPlateTextStyle.Color = pairColor.Color1;
                            this.SellPlateTextStyle.Color = pairColor.Color2;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PlateTextHoverStyle", out item))
                    {
                        if (item.Value is PairColor pairColor)
                        {
                            this.BuyPlateTextHoverStyle.Color = pairColor.Color1;
                            this.SellPlateTextHoverStyle.Color = pairColor.Color2;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_ShowPriceLabel", out item))
                    {
                        if (item.Value is bool show)
                        {
                            // The Show flags go through their plain setters, so no drawing object
                            // is rebuilt here.
                            this.ShowPriceLabel = show;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceLabelBackgroundColor", out item))
                    {
                        if (item.Value is Color color)
                        {
                            this.PriceLabelBackgroundStyle.Color = color;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceLabelFont", out item))
                    {
                        if (item.Value is Font font)
                        {
                            // The stored Font object itself becomes PriceLabelFont; no copy is
                            // made here.
                            this.PriceLabelFont = font;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceLabelTextColor", out item))
                    {
                        if (item.Value is Color color)
                        {
                            this.PriceLabelTextStyle.Color = color;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_ShowPriceScaleMarker", out item))
                    {
                        if (item.Value is bool show)
                        {
                            this.ShowPriceScaleMarker = show;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceScaleMarkerColor", out item))
                    {
                        if (item.Value is PairColor pairColor)
                        {
                            // Assigned through the color properties, so both marker brushes are
                            // recreated from the loaded colors.
                            this.BuyPriceScaleMarkerColor = pairColor.Color1;
                            this.SellPriceScaleMarkerColor = pairColor.Color2;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceScaleMarkerFont", out item))
                    {
                        if (item.Value is Font font)
                        {
                            this.PriceScaleMarkerFont = font;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceScaleMarkerFontColor", out item))
                    {
                        if (item.Value is PairColor pairColor)
                        {
                            // Property setters again, so both marker font brushes follow the
                            // loaded colors.
                            this.BuyPriceScaleMarkerFontColor = pairColor.Color1;
                            this.SellPriceScaleMarkerFontColor = pairColor.Color2;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_ShowPriceLine", out item))
                    {
                        if (item.Value is bool show)
                        {
                            this.ShowPriceLine = show;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceLineStyle", out item))
                    {
                        if (item.Value is LineOptions lineOptions)
                        {
                            // Width is applied before style, and each may rebuild both pens.
                            // Example: loading width 2 and style Dash over width 1 and Solid
                            // rebuilds the pens twice, and the final pair uses width 2 and Dash.
                            this.PriceLineWidth = lineOptions.Width;
                            this.PriceLineStyle = lineOptions.LineStyle;
                        }
                    }

                    if (dic.TryGetValue(UniqueId + "_PriceLineColor", out item))
                    {
                        if (item.Value is PairColor pairColor)
                        {
                            // Each color setter rebuilds only its own pen, and only if that color
                            // changed.
                            this.BuyPriceLineColor = pairColor.Color1;
                            this.SellPriceLineColor = pairColor.Color2;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged and not rethrown. Values applied before the failing
                    // key stay in place, and the rest are skipped.
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        /// <summary>
        /// Overwrites the theme-driven colors, including any colors loaded from Settings.
        /// Visibility flags, fonts, line width and line style are left unchanged. The plate
        /// background uses alpha 165 of 255 on the theme's secondary back color. The plate text
        /// colors use that same back color, set against the buy and sell plate colors.
        /// </summary>
        public void OnThemeChanged()
        {
            PlateBackgroundStyle.Color = Color.FromArgb(165, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            BuyPlateTextStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            BuyPlateTextHoverStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            // Marker colors go through the property setters, so both marker brushes are rebuilt
            // from the theme.
            BuyPriceScaleMarkerColor = ThemeManager.Instance.CurrentTheme.BuyColor;
            SellPriceScaleMarkerColor = ThemeManager.Instance.CurrentTheme.SellColor;
            SellPlateTextStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            SellPlateTextHoverStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            BuyPriceScaleMarkerFontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            SellPriceScaleMarkerFontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            // In the constructor this is the first assignment while the pen is still null, so the
            // pen is built even if the color equals the field's default.
            BuyPriceLineColor = ThemeManager.Instance.CurrentTheme.BuyColor;
            BuyPlateStyle.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            BuyPlateHoverStyle.Color = ThemeManager.Instance.CurrentTheme.BuyColorHover;
            SellPriceLineColor = ThemeManager.Instance.CurrentTheme.SellColor;
            SellPlateStyle.Color = ThemeManager.Instance.CurrentTheme.SellColor;
            SellPlateHoverStyle.Color = ThemeManager.Instance.CurrentTheme.SellColorHover;
            PriceLabelBackgroundStyle.Color = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
            PriceLabelTextStyle.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }

        /// <summary>
        /// Reads the fields, not the properties, so a caller must store the new color, width or
        /// style before calling. Otherwise the pen is built from the old values.
        /// </summary>
        private void UpdateBuyPriceLinePen()
        {
            BuyPriceLinePen = Utils.ProcessPen(buyPriceLineColor, priceLineWidth, priceLineStyle);
        }

        /// <summary>
        /// Same contract as the buy side: sellPriceLineColor, priceLineWidth and priceLineStyle
        /// must already hold the values wanted.
        /// </summary>
        private void UpdateSellPriceLinePen()
        {
            SellPriceLinePen = Utils.ProcessPen(sellPriceLineColor, priceLineWidth, priceLineStyle);
        }
    }
}
