/*
 * Holds the user-editable options of a DOM surface chart renderer: which price lines and DOM
 * levels to draw, how levels are sized and colored, and how trade markers are sized, filled and
 * bordered. The Settings getter turns the current values into a fresh list of setting items, split
 * into three separator groups, with relations that link dependent items to the switch or selector
 * they hang on. The setter reads items back by name and copies each one it finds into the matching
 * property. ThemeChanged pulls colors from the current theme. Both ThemeChanged and the
 * TradeMarkerOpacity setter go through UpdateTradesColors, which turns the opacity percent into
 * the alpha of the three trade fill colors. Within this class the ColorResource objects are
 * created once and afterwards changed only through their Color property, so a reference to one
 * that was handed out stays current.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using TradingPlatform.BusinessLayer;

    /// <summary>
    /// Settings for DOM surface renderer
    /// </summary>
    public class DomSurfaceSettings : ICustomizable
    {
        /// <summary>
        /// Minimum width of marker in pixels
        /// </summary>
        public const int MIN_WIDTH_PIXELS = 5;

        #region DOM levels

        /// <summary>
        /// Exposed as the LS225 boolean and restored from it. The default is true, which is also
        /// the value the bid and ask line color items are related to.
        /// </summary>
        private bool showBidAskLine = true;
        /// <summary>
        /// Show Bid/Ask line
        /// </summary>
        public bool ShowBidAskLine
        {
            get => showBidAskLine;
            set => showBidAskLine = value;
        }

        /// <summary>
        /// Defaults to Heatmap. The LS251 selector offers Monochrome, Bichrome and Heatmap, and
        /// each mode has its own set of color items tied to it.
        /// </summary>
        private TradesOrderFlowLevel2ColoringMode level2ColoringMode = TradesOrderFlowLevel2ColoringMode.Heatmap;
        /// <summary>
        /// Coloring mode
        /// </summary>
        public TradesOrderFlowLevel2ColoringMode Level2ColoringMode
        {
            get => level2ColoringMode;
            set => level2ColoringMode = value;
        }

        /// <summary>
        /// The LS234 editor item bounds this to 1..100 in steps of 1. The property itself stores
        /// whatever int it is given.
        /// </summary>
        private int domLevelsContrast = 100;
        /// <summary>
        /// DOM levels alpha
        /// </summary>
        public int DOMLevelsContrast
        {
            get => domLevelsContrast;
            set => domLevelsContrast = value;
        }

        /// <summary>
        /// Defaults to 10. The LS232 editor item allows 1 through 10000.
        /// </summary>
        private int domLevelsCount = 10;
        /// <summary>
        /// Number of drawn levels
        /// </summary>
        public int DOMLevelsCount
        {
            get => domLevelsCount;
            set => domLevelsCount = value;
        }

        /// <summary>
        /// Defaults to 300000. The LS268 editor item allows 1000 through 1000000000 in steps of
        /// 1000, and it sits in the common group rather than with the DOM items.
        /// </summary>
        private int maxPointCount = 300000;
        /// <summary>
        /// Max number of points from the right edge of the window
        /// </summary>
        public int MaxPointCount
        {
            get => maxPointCount;
            set => maxPointCount = value;
        }

        /// <summary>
        /// Percent size used when TradeMarkerSizeType is DependsOnTradeSize. The LS280 item allows
        /// 30 through 100 and is related to that selector value. The default is 50.
        /// </summary>
        private int tradeMarkerSize = 50;
        /// <summary>
        /// Marker size in percent
        /// </summary>
        public int TradeMarkerSize
        {
            get => tradeMarkerSize;
            set => tradeMarkerSize = value;
        }

        /// <summary>
        /// Defaults to 60 percent, which UpdateTradesColors turns into an alpha of (int)(0.6 * 255)
        /// = 153.
        /// </summary>
        private int tradeMarkerOpacity = 60;
        /// <summary>
        /// Marker opacity level in percent
        /// </summary>
        public int TradeMarkerOpacity
        {
            get => tradeMarkerOpacity;
            // The field is stored first because UpdateTradesColors reads the new value back
            // through the property. The three fill colors then keep their RGB and get only the new
            // alpha. Border colors get no opacity.
            set
            {
                tradeMarkerOpacity = value;
                UpdateTradesColors(false);
            }
        }

        /// <summary>
        /// Defaults to Circle. It is not part of the Settings list, so it keeps its default unless
        /// code assigns it.
        /// </summary>
        private TradesOrderFlowRendererStyle style = TradesOrderFlowRendererStyle.Circle;
        /// <summary>
        /// Drawing style
        /// </summary>
        public TradesOrderFlowRendererStyle Style
        {
            get => style;
            set => style = value;
        }

        #endregion

        #region Trade markers

        /// <summary>
        /// Chooses between Auto and Custom trade sizing. Its LS282 selector is related to the
        /// DependsOnTradeSize marker type, and its Custom value is what the CustomTradeSize item is
        /// related to.
        /// </summary>
        private TradesOrderFlowTradesSizeMode tradesSizeMode = TradesOrderFlowTradesSizeMode.Auto;
        /// <summary>
        /// Custom trade size mode
        /// </summary>
        public TradesOrderFlowTradesSizeMode TradesSizeMode
        {
            get => tradesSizeMode;
            set => tradesSizeMode = value;
        }

        /// <summary>
        /// Edited as LS284 with range 0..1e12 and 10 decimal places. The item is related only to
        /// TradesSizeMode being Custom.
        /// </summary>
        private double customTradeSize = 1;
        /// <summary>
        /// Custom trade size
        /// </summary>
        public double CustomTradeSize
        {
            get => customTradeSize;
            set => customTradeSize = value;
        }

        /// <summary>
        /// Auto or Custom. The Custom entry is what both bound items, LS245 and LS247, are related
        /// to.
        /// </summary>
        private Level2OrderFlowSizeMode level2SizeMode = Level2OrderFlowSizeMode.Auto;
        /// <summary>
        /// DOM level size mode
        /// </summary>
        public Level2OrderFlowSizeMode Level2SizeMode
        {
            get => level2SizeMode;
            set => level2SizeMode = value;
        }

        /// <summary>
        /// Lower bound of the custom DOM level size, default 1. It is edited with the same 0..1e12
        /// range and 10 decimals as the upper bound.
        /// </summary>
        private double customLevel2MinSize = 1;
        /// <summary>
        /// Custom DOM level size lower value
        /// </summary>
        public double CustomLevel2MinSize
        {
            get => customLevel2MinSize;
            set => customLevel2MinSize = value;
        }

        /// <summary>
        /// Upper bound, default 10. The two bounds come back from separate items, so either one can
        /// change without the other.
        /// </summary>
        private double customLevel2MaxSize = 10;
        /// <summary>
        /// Custom DOM level size upper value
        /// </summary>
        public double CustomLevel2MaxSize
        {
            get => customLevel2MaxSize;
            set => customLevel2MaxSize = value;
        }

        /// <summary>
        /// Defaults to DependsOnTradeSize, so the percent size TradeMarkerSize applies at first.
        /// TradeMarkerFixedSize is tied to the Fixed choice.
        /// </summary>
        private TradesMarkerSizeType tradeMarkerSizeType = TradesMarkerSizeType.DependsOnTradeSize;
        /// <summary>
        /// Size type of trade marker
        /// </summary>
        public TradesMarkerSizeType TradeMarkerSizeType
        {
            get => tradeMarkerSizeType;
            set => tradeMarkerSizeType = value;
        }

        /// <summary>
        /// Pixel size used with the Fixed marker type. The LS278 item allows 5 through 100, and the
        /// default is 10.
        /// </summary>
        private int tradeMarkerFixedSize = 10;
        /// <summary>
        /// Fixed marker size in pixels
        /// </summary>
        public int TradeMarkerFixedSize
        {
            get => tradeMarkerFixedSize;
            set => tradeMarkerFixedSize = value;
        }

        /// <summary>
        /// Fill color for buy markers. ThemeChanged sets it from the theme SuccessColor with the
        /// opacity alpha, and the Settings setter takes it from Color1 of the LS288 pair item.
        /// </summary>
        private ColorResource tradeBuyColor = new ColorResource();
        /// <summary>
        /// Marker color for buy direction
        /// </summary>
        public ColorResource TradeBuyColor
        {
            get => tradeBuyColor;
            set => tradeBuyColor = value;
        }

        /// <summary>
        /// Fill for sell markers. It comes from the theme DangerColor on a theme change and from
        /// Color1 of the LS291 pair item.
        /// </summary>
        private ColorResource tradeSellColor = new ColorResource();
        /// <summary>
        /// Marker color for sell direction
        /// </summary>
        public ColorResource TradeSellColor
        {
            get => tradeSellColor;
            set => tradeSellColor = value;
        }

        /// <summary>
        /// Fill for markers with no side. It comes from the theme PrimaryTextColor and from Color1
        /// of the LS292 pair item.
        /// </summary>
        private ColorResource tradeNoneColor = new ColorResource();
        /// <summary>
        /// Marker color for none side
        /// </summary>
        public ColorResource TradeNoneColor
        {
            get => tradeNoneColor;
            set => tradeNoneColor = value;
        }

        /// <summary>
        /// ThemeChanged sets all three border colors to the theme SecondaryBackColor with that
        /// color's own alpha. They come back from Color2 of their pair items.
        /// </summary>
        private ColorResource tradeBuyBorderColor = new ColorResource();
        /// <summary>
        /// Marker border color for buy direction
        /// </summary>
        public ColorResource TradeBuyBorderColor
        {
            get => tradeBuyBorderColor;
            set => tradeBuyBorderColor = value;
        }

        private ColorResource tradeSellBorderColor = new ColorResource();
        /// <summary>
        /// Marker border color for sell direction
        /// </summary>
        public ColorResource TradeSellBorderColor
        {
            get => tradeSellBorderColor;
            set => tradeSellBorderColor = value;
        }

        private ColorResource tradeNoneBorderColor = new ColorResource();
        /// <summary>
        /// Marker border color for none direction
        /// </summary>
        public ColorResource TradeNoneBorderColor
        {
            get => tradeNoneBorderColor;
            set => tradeNoneBorderColor = value;
        }

        /// <summary>
        /// Single color used by the Monochrome level coloring mode. A theme change sets it to
        /// PrimaryTextColor.
        /// </summary>
        private ColorResource monochromeColor = new ColorResource();
        /// <summary>
        /// Color for monochrome mode
        /// </summary>
        public ColorResource MonochromeColor
        {
            get => monochromeColor;
            set => monochromeColor = value;
        }

        /// <summary>
        /// Buy-side color for the Bichrome mode. A theme change sets it to BuyColor, the same color
        /// the bid line gets.
        /// </summary>
        private ColorResource bichromeBuyColor = new ColorResource();
        /// <summary>
        /// Color for bichrome mode and buy direction
        /// </summary>
        public ColorResource BichromeBuyColor
        {
            get => bichromeBuyColor;
            set => bichromeBuyColor = value;
        }

        private ColorResource bichromeSellColor = new ColorResource();
        /// <summary>
        /// Color for bichrome mode and sell direction
        /// </summary>
        public ColorResource BichromeSellColor
        {
            get => bichromeSellColor;
            set => bichromeSellColor = value;
        }

        /// <summary>
        /// Color set of heatmap for volume from 1% to 20%
        /// </summary>
        public int HeatmapColorSet1 = 101;
        /// <summary>
        /// Color set of heatmap for volume from 20% to 40%
        /// </summary>
        public int HeatmapColorSet2 = 101;
        /// <summary>
        /// Color set of heatmap for volume from 40% to 60%
        /// </summary>
        public int HeatmapColorSet3 = 101;
        /// <summary>
        /// Color set of heatmap for volume from 60% to 80%
        /// </summary>
        public int HeatmapColorSet4 = 101;

        /// <summary>
        /// Color for heatmap mode and volume from 1% to 20%
        /// </summary>
        public Color HeatmapColor1 { get; set; }
        /// <summary>
        /// Color for heatmap mode and volume from 20% to 40%
        /// </summary>
        public Color HeatmapColor2 { get; set; }
        /// <summary>
        /// Color for heatmap mode and volume from 40% to 60%
        /// </summary>
        public Color HeatmapColor3 { get; set; }
        /// <summary>
        /// Color for heatmap mode and volume from 60% to 80%
        /// </summary>
        public Color HeatmapColor4 { get; set; }
        /// <summary>
        /// Color for heatmap mode and volume from 80% to 100%
        /// </summary>
        public Color HeatmapColor5 { get; set; }

        /// <summary>
        /// Extend price levels
        /// </summary>
        public bool ExtendPriceLevels
        {
            // Defaults to false. It is edited through the LS221 boolean and restored by the
            // setter.
            get; set;
        } = false;

        /// <summary>
        /// Show DOM levels
        /// </summary>
        public bool ShowDomLevels
        {
            // The backing field is declared below the property and defaults to true.
            get => showDomLv;
            set => showDomLv = value;
        }

        private bool showDomLv = true;

        /// <summary>
        /// Resets every theme-derived color from ThemeManager's current theme, overwriting values
        /// chosen through Settings. The five heatmap colors start as Color.Empty, the default of a
        /// Color property, and this call gives them theme colors unless the setter has already run.
        /// Bid line and bichrome buy share BuyColor, and ask line and bichrome sell share
        /// SellColor.
        /// </summary>
        public void ThemeChanged()
        {
            HeatmapColor1 = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            HeatmapColor2 = ThemeManager.Instance.CurrentTheme.InfoColor;
            HeatmapColor3 = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            HeatmapColor4 = ThemeManager.Instance.CurrentTheme.WarningColor;
            HeatmapColor5 = ThemeManager.Instance.CurrentTheme.DangerColor;
            BichromeBuyColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            BichromeSellColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
            MonochromeColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

            LastLineColor.Color = ThemeManager.Instance.CurrentTheme.AccentHoverColor;
            BidLineColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            AskLineColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
            // Runs last with true, so the trade fills take their RGB from the theme, get the
            // current TradeMarkerOpacity as alpha, and the borders reset as well.
            UpdateTradesColors(true);
        }

        #endregion

        #region Last line

        private bool showLastLine = false;
        /// <summary>
        /// Show last price line
        /// </summary>
        public bool ShowLastLine
        {
            get => showLastLine;
            set => showLastLine = value;
        }

        private ColorResource lastLineColor = new ColorResource();
        /// <summary>
        /// Last price line color
        /// </summary>
        public ColorResource LastLineColor
        {
            get => lastLineColor;
            set => lastLineColor = value;
        }

        private ColorResource bidLineColor = new ColorResource();
        /// <summary>
        /// Bid line color
        /// </summary>
        public ColorResource BidLineColor
        {
            get => bidLineColor;
            set => bidLineColor = value;
        }

        private ColorResource askLineColor = new ColorResource();
        /// <summary>
        /// Ask line color
        /// </summary>
        public ColorResource AskLineColor
        {
            get => askLineColor;
            set => askLineColor = value;
        }

        #endregion

        /// <summary>
        /// With isLoaded true, the fill RGB comes from the theme (Success, Danger, PrimaryText) and
        /// the borders reset to SecondaryBackColor. With false, each fill keeps its own RGB and
        /// only its alpha changes. Color.FromArgb(int, Color) takes only the RGB of the base color,
        /// so repeated calls never compound the alpha.
        /// </summary>
        private void UpdateTradesColors(bool isLoaded)
        {
            // Converts the percent to a byte, truncating: 60 gives 153, 100 gives 255, 1 gives 2
            // (2.55 cut down). Color.FromArgb throws ArgumentException for alpha outside 0..255,
            // so the opacity has to stay within 0..100.
            int alpha = (int)((TradeMarkerOpacity / 100.0) * 255);

            if (isLoaded)
            {
                TradeBuyColor.Color = Color.FromArgb(alpha, ThemeManager.Instance.CurrentTheme.SuccessColor);
                TradeSellColor.Color = Color.FromArgb(alpha, ThemeManager.Instance.CurrentTheme.DangerColor);
                TradeNoneColor.Color = Color.FromArgb(alpha, ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
                TradeBuyBorderColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
                TradeSellBorderColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
                TradeNoneBorderColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            }
            else
            {
                // Rebuilds each fill from its own RGB. For example, moving opacity from 60 to 100
                // turns alpha 153 into 255 without touching red, green or blue.
                TradeBuyColor.Color = Color.FromArgb(alpha, TradeBuyColor.Color);
                TradeSellColor.Color = Color.FromArgb(alpha, TradeSellColor.Color);
                TradeNoneColor.Color = Color.FromArgb(alpha, TradeNoneColor.Color);
                TradeBuyBorderColor.Color = TradeBuyBorderColor.Color;
                TradeSellBorderColor.Color = TradeSellBorderColor.Color;
                TradeNoneBorderColor.Color = TradeNoneBorderColor.Color;
            }
        }

        /// <summary>
        /// Settings list
        /// </summary>
        public IList<SettingItem> Settings
        {
            // Builds a new list on every read. The items receive copies of the current values
            // (bools, numbers and Color structs), so editing them changes nothing here until the
            // list is passed to the setter. The LS key given as each item's name is what the
            // setter looks up, so the two sides have to use the same key.
            get
            {
                var settings = new List<SettingItem>();

                // Three groups with indices 0, 1 and 2. sgTrades carries the price-line and DOM
                // level items with SortIndex 1 to 100, sgLevel2 the trade marker items with 103 to
                // 160, and sgCommon the point limit and last-price line with 10 to 30.
                var sgTrades = new SettingItemSeparatorGroup(loc._(BridgeMessages.LocalStrings.LS198_Orders, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context), 0);
                var sgLevel2 = new SettingItemSeparatorGroup(loc._(BridgeMessages.LocalStrings.LS217, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context), 1);
                var sgCommon = new SettingItemSeparatorGroup(loc._(BridgeMessages.LocalStrings.LS218, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context), 2);

                settings.Add(new SettingItemBoolean(BridgeMessages.LocalStrings.LS219, ShowDomLevels)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS220, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 1,
                    SeparatorGroup = sgTrades
                });

                settings.Add(new SettingItemBoolean(BridgeMessages.LocalStrings.LS221, ExtendPriceLevels)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS222, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 2,
                    SeparatorGroup = sgTrades
                });

                #region Bid/Ask line

                settings.Add(new SettingItemBoolean(BridgeMessages.LocalStrings.LS225, ShowBidAskLine)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS226, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 3,
                    SeparatorGroup = sgTrades
                });

                // Related to the LS225 boolean with the value true. This one object is shared by
                // the bid and ask color items below.
                var relationShowBidAskLine = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS225, true);

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS228, BidLineColor.Color)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS229, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 4,
                    SeparatorGroup = sgTrades,
                    Relation = relationShowBidAskLine
                });

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS230, AskLineColor.Color)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS231, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 5,
                    SeparatorGroup = sgTrades,
                    Relation = relationShowBidAskLine
                });

                #endregion

                #region DOM levels

                var domLevelsMax = new SettingItemInteger(BridgeMessages.LocalStrings.LS232, DOMLevelsCount)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS233, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 1,
                    Maximum = 10000,
                    Increment = 1,
                    SortIndex = 6,
                    SeparatorGroup = sgTrades
                };
                settings.Add(domLevelsMax);

                var domLvContrast = new SettingItemInteger(BridgeMessages.LocalStrings.LS234, DOMLevelsContrast)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS235, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 1,
                    Maximum = 100,
                    Increment = 1,
                    SortIndex = 10,
                    SeparatorGroup = sgTrades
                };
                settings.Add(domLvContrast);

                #endregion

                #region DOM levels

                // Labels LS240 and LS241 are used again later for the trade size modes, but these
                // values come from Level2OrderFlowSizeMode, so the two selectors are separate.
                var levelSize = new List<SelectItem>
                {
                    new SelectItem(BridgeMessages.LocalStrings.LS240, (int) Level2OrderFlowSizeMode.Auto),
                    new SelectItem(BridgeMessages.LocalStrings.LS241, (int) Level2OrderFlowSizeMode.Custom),
                };

                // GetItemByValue picks the entry whose value equals the current mode cast to int,
                // and that entry becomes the initial selection.
                settings.Add(new SettingItemSelectorLocalized(BridgeMessages.LocalStrings.LS242, levelSize.GetItemByValue((int) Level2SizeMode), levelSize)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS243, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 12,
                    SeparatorGroup = sgTrades
                });

                // The Custom entry is always in the list just built, so First finds it without
                // throwing. Both bound items below relate to LS242 holding that entry.
                var levelSizeCondition = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS242, levelSize.First(x => (Level2OrderFlowSizeMode) x.Value == Level2OrderFlowSizeMode.Custom));

                var customLevelMinSize = new SettingItemDouble(BridgeMessages.LocalStrings.LS245, CustomLevel2MinSize)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS246, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 0,
                    Maximum = 1000000000000,
                    Increment = 0.0000000001,
                    DecimalPlaces = 10,
                    SortIndex = 13,
                    SeparatorGroup = sgTrades,
                    Relation = levelSizeCondition
                };
                settings.Add(customLevelMinSize);

                var customLevelMaxSize = new SettingItemDouble(BridgeMessages.LocalStrings.LS247, CustomLevel2MaxSize)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS248, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 0,
                    Maximum = 1000000000000,
                    Increment = 0.0000000001,
                    DecimalPlaces = 10,
                    SortIndex = 14,
                    SeparatorGroup = sgTrades,
                    Relation = levelSizeCondition
                };
                settings.Add(customLevelMaxSize);

                // The current Level2ColoringMode picks the initial entry. Each mode then gets its
                // own relation, so each color item below is tied to exactly one mode.
                var coloringMode = new List<SelectItem>
                {
                    new SelectItem(BridgeMessages.LocalStrings.LS217, (int) TradesOrderFlowLevel2ColoringMode.Monochrome),
                    new SelectItem(BridgeMessages.LocalStrings.LS249, (int) TradesOrderFlowLevel2ColoringMode.Bichrome),
                    new SelectItem(BridgeMessages.LocalStrings.LS250, (int) TradesOrderFlowLevel2ColoringMode.Heatmap),
                };

                settings.Add(new SettingItemSelectorLocalized(BridgeMessages.LocalStrings.LS251, coloringMode.GetItemByValue<int>((int) Level2ColoringMode), coloringMode)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS252, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 20,
                    SeparatorGroup = sgTrades
                });

                // Monochrome condition. Only the MonochromeColor item uses it.
                var coloringModeCondition = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS251, coloringMode.First(x => (TradesOrderFlowLevel2ColoringMode) x.Value == TradesOrderFlowLevel2ColoringMode.Monochrome));

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS254, MonochromeColor.Color)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS255, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 30,
                    SeparatorGroup = sgTrades,
                    Relation = coloringModeCondition
                });

                // Bichrome condition, shared by the buy and sell bichrome colors. Their names
                // LS256 and LS257 also serve as their Text keys.
                var bichromeModeCondition = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS251, coloringMode.First(x => (TradesOrderFlowLevel2ColoringMode) x.Value == TradesOrderFlowLevel2ColoringMode.Bichrome));

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS256, BichromeBuyColor.Color)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS256, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 40,
                    SeparatorGroup = sgTrades,
                    Relation = bichromeModeCondition
                });

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS257, BichromeSellColor.Color)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS257, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 50,
                    SeparatorGroup = sgTrades,
                    Relation = bichromeModeCondition
                });

                // Heatmap condition, shared by all five heatmap color items that follow (SortIndex
                // 60 to 100).
                var heatmapModeCondition = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS251, coloringMode.First(x => (TradesOrderFlowLevel2ColoringMode) x.Value == TradesOrderFlowLevel2ColoringMode.Heatmap));

                // The heatmap colors are plain Color values rather than ColorResource, so the item
                // is built from the struct and the setter assigns the property as a whole.
                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS258, HeatmapColor1)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS259, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 60,
                    SeparatorGroup = sgTrades,
                    Relation = heatmapModeCondition
                });

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS260, HeatmapColor2)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS261, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 70,
                    SeparatorGroup = sgTrades,
                    Relation = heatmapModeCondition
                });

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS262, HeatmapColor3)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS263, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 80,
                    SeparatorGroup = sgTrades,
                    Relation = heatmapModeCondition
                });

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS264, HeatmapColor4)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS265, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 90,
                    SeparatorGroup = sgTrades,
                    Relation = heatmapModeCondition
                });

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS266, HeatmapColor5)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS267, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 100,
                    SeparatorGroup = sgTrades,
                    Relation = heatmapModeCondition
                });

                #endregion

                #region Trade size & shape

                // This local hides the private field of the same name for the rest of the getter.
                // The initial value is read through the MaxPointCount property.
                var maxPointCount = new SettingItemInteger(BridgeMessages.LocalStrings.LS268, MaxPointCount)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS269, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 1000,
                    Maximum = 1000000000,
                    Increment = 1000,
                    SortIndex = 10,
                    SeparatorGroup = sgCommon
                };
                settings.Add(maxPointCount);

                #endregion

                #region Last line

                settings.Add(new SettingItemBoolean(BridgeMessages.LocalStrings.LS270, ShowLastLine)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS271, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 20,
                    SeparatorGroup = sgCommon
                });

                // Related to LS270 being true. Only the last-line color item uses it.
                var relationShowLastLine = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS270, true);

                settings.Add(new SettingItemColor(BridgeMessages.LocalStrings.LS272, LastLineColor.Color)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS273, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 30,
                    SeparatorGroup = sgCommon,
                    Relation = relationShowLastLine
                });

                #endregion


                // Fixed or DependsOnTradeSize marker sizing, with a separate relation for each
                // value below.
                var markerSize = new List<SelectItem>
                {
                    new SelectItem(BridgeMessages.LocalStrings.LS274, (int) TradesMarkerSizeType.Fixed),
                    new SelectItem(BridgeMessages.LocalStrings.LS275, (int) TradesMarkerSizeType.DependsOnTradeSize),
                };
                settings.Add(new SettingItemSelectorLocalized(BridgeMessages.LocalStrings.LS276, markerSize.GetItemByValue((int) TradeMarkerSizeType), markerSize)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS277, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 103,
                    SeparatorGroup = sgLevel2
                });

                // Fixed condition. Only the pixel size item LS278 hangs on it.
                var markerSizeFixedCondition = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS276, markerSize.First(x => (TradesMarkerSizeType) x.Value == TradesMarkerSizeType.Fixed));

                var fixedMarkerSize = new SettingItemInteger(BridgeMessages.LocalStrings.LS278, TradeMarkerFixedSize)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS279, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 5,
                    Maximum = 100,
                    Increment = 1,
                    SortIndex = 104,
                    SeparatorGroup = sgLevel2,
                    Relation = markerSizeFixedCondition
                };
                settings.Add(fixedMarkerSize);

                // DependsOnTradeSize condition, shared by the percent size item LS280 and the
                // trade size mode selector LS282.
                var markerSizeVariableCondition = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS276, markerSize.First(x => (TradesMarkerSizeType) x.Value == TradesMarkerSizeType.DependsOnTradeSize));

                var granularitySize = new SettingItemInteger(BridgeMessages.LocalStrings.LS280, TradeMarkerSize)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS281, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 30,
                    Maximum = 100,
                    Increment = 1,
                    SortIndex = 105,
                    SeparatorGroup = sgLevel2,
                    Relation = markerSizeVariableCondition
                };
                settings.Add(granularitySize);

                var tradesSizeModes = new List<SelectItem>
                {
                    new SelectItem(BridgeMessages.LocalStrings.LS240, (int) TradesOrderFlowTradesSizeMode.Auto),
                    new SelectItem(BridgeMessages.LocalStrings.LS241, (int) TradesOrderFlowTradesSizeMode.Custom)
                };

                // This selector is itself related to the DependsOnTradeSize condition, and its
                // Custom entry is the condition of the custom size item. That gives a chain:
                // marker type, then size mode, then size.
                settings.Add(new SettingItemSelectorLocalized(BridgeMessages.LocalStrings.LS282, tradesSizeModes.GetItemByValue((int) TradesSizeMode), tradesSizeModes)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS283, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SortIndex = 106,
                    SeparatorGroup = sgLevel2,
                    Relation = markerSizeVariableCondition
                });

                // The Custom entry is present by construction, so First always finds it.
                var customTradeSizeCondition = new SettingItemRelationVisibility(BridgeMessages.LocalStrings.LS282, tradesSizeModes.First(x => (TradesOrderFlowTradesSizeMode) x.Value == TradesOrderFlowTradesSizeMode.Custom));

                // Carries only the LS282 relation, not the marker type one.
                var customTradeMinSize = new SettingItemDouble(BridgeMessages.LocalStrings.LS284, CustomTradeSize)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS285, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 0,
                    Maximum = 1000000000000,
                    Increment = 0.0000000001,
                    DecimalPlaces = 10,
                    SortIndex = 107,
                    SeparatorGroup = sgLevel2,
                    Relation = customTradeSizeCondition,
                };
                settings.Add(customTradeMinSize);

                // Bounded to 1..100, so the alpha derived from it stays within 2..255.
                var markerOpacity = new SettingItemInteger(BridgeMessages.LocalStrings.LS286, TradeMarkerOpacity)
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS287, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    Minimum = 1,
                    Maximum = 100,
                    Increment = 1,
                    SortIndex = 120,
                    SeparatorGroup = sgLevel2,
                };
                settings.Add(markerOpacity);

                // Each pair holds the fill as Color1 and the border as Color2, labelled LS289 and
                // LS290, and the setter reads them back in that order. All three pairs set
                // AllowDisableColor1 and AllowDisableColor2.
                settings.Add(new SettingItemPairColor(BridgeMessages.LocalStrings.LS288, new PairColor(TradeBuyColor.Color, TradeBuyBorderColor.Color, BridgeMessages.LocalStrings.LS289, BridgeMessages.LocalStrings.LS290))
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS256, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SeparatorGroup = sgLevel2,
                    SortIndex = 140,
                    AllowDisableColor1 = true,
                    AllowDisableColor2 = true,
                });

                settings.Add(new SettingItemPairColor(BridgeMessages.LocalStrings.LS291, new PairColor(TradeSellColor.Color, TradeSellBorderColor.Color, BridgeMessages.LocalStrings.LS289, BridgeMessages.LocalStrings.LS290))
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS257, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SeparatorGroup = sgLevel2,
                    SortIndex = 150,
                    AllowDisableColor1 = true,
                    AllowDisableColor2 = true,
                });

                settings.Add(new SettingItemPairColor(BridgeMessages.LocalStrings.LS292, new PairColor(TradeNoneColor.Color, TradeNoneBorderColor.Color, BridgeMessages.LocalStrings.LS289, BridgeMessages.LocalStrings.LS290))
                {
                    Text = loc._(BridgeMessages.LocalStrings.LS293, null, loc.Chart_Renderer_OrderFlow_DomSurfaceSettings_Context),
                    SeparatorGroup = sgLevel2,
                    SortIndex = 160,
                    AllowDisableColor1 = true,
                    AllowDisableColor2 = true,
                });

                return settings;
            }
            // Applies only the items it finds by name, so a missing item leaves its property as it
            // was and a partial list is accepted. Plain items are null-checked and then unboxed
            // directly, so each Value must hold the exact boxed type (bool, int or double) or the
            // cast throws InvalidCastException. Color and selector items use type patterns, which
            // skip an item of the wrong kind.
            set
            {
                var showBidAskLineSetting = value.GetItemByName(BridgeMessages.LocalStrings.LS225);
                if (showBidAskLineSetting != null)
                    ShowBidAskLine = (bool) showBidAskLineSetting.Value;

                var showDomLvSetting = value.GetItemByName(BridgeMessages.LocalStrings.LS219);
                if (showDomLvSetting != null)
                    ShowDomLevels = (bool) showDomLvSetting.Value;

                var extendPositionLinesSetting = value.GetItemByName(BridgeMessages.LocalStrings.LS221);
                if (extendPositionLinesSetting != null)
                    ExtendPriceLevels = (bool) extendPositionLinesSetting.Value;

                var showLastLineSetting = value.GetItemByName(BridgeMessages.LocalStrings.LS270);
                if (showLastLineSetting != null)
                    ShowLastLine = (bool) showLastLineSetting.Value;

                // The type pattern both null-checks and requires a SettingItemColor, so an item
                // with this name but of another kind is ignored.
                if (value.GetItemByName(BridgeMessages.LocalStrings.LS272) is SettingItemColor lastLineColorSetting)
                    LastLineColor.Color = lastLineColorSetting.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS228) is SettingItemColor bidLineColorSetting)
                    BidLineColor.Color = bidLineColorSetting.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS230) is SettingItemColor askLineColorSetting)
                    AskLineColor.Color = askLineColorSetting.Value;

                var domLevelCount = value.GetItemByName(BridgeMessages.LocalStrings.LS232);
                if (domLevelCount != null)
                    DOMLevelsCount = (int) domLevelCount.Value;

                // Goes through the TradeMarkerOpacity setter, which immediately re-alphas the
                // current fill colors. The pair colors applied further down then replace those
                // fills with whatever the list carries.
                var domLvOpacityInPercent = value.GetItemByName(BridgeMessages.LocalStrings.LS286);
                if (domLvOpacityInPercent != null)
                    TradeMarkerOpacity = (int) domLvOpacityInPercent.Value;

                var tradeMarkerFixedSize = value.GetItemByName(BridgeMessages.LocalStrings.LS278);
                if (tradeMarkerFixedSize != null)
                    TradeMarkerFixedSize = (int) tradeMarkerFixedSize.Value;

                var tradeMarkerSize = value.GetItemByName(BridgeMessages.LocalStrings.LS280);
                if (tradeMarkerSize != null)
                    TradeMarkerSize = (int) tradeMarkerSize.Value;

                var domLvContrast = value.GetItemByName(BridgeMessages.LocalStrings.LS234);
                if (domLvContrast != null)
                    DOMLevelsContrast = (int) domLvContrast.Value;

                // The selector's Value is a SelectItem whose own Value holds the mode as a boxed
                // int, so it is unboxed to int before the enum cast. For example, the entry built
                // from (int)TradesOrderFlowTradesSizeMode.Custom comes back as Custom.
                if (value.GetItemByName(BridgeMessages.LocalStrings.LS282) is SettingItemSelectorLocalized tradesSizeSetting)
                    TradesSizeMode = (TradesOrderFlowTradesSizeMode) (int) ((SelectItem) tradesSizeSetting.Value).Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS276) is SettingItemSelectorLocalized volumeSizeSetting)
                    TradeMarkerSizeType = (TradesMarkerSizeType) (int) ((SelectItem) volumeSizeSetting.Value).Value;

                var tradesMinVolume = value.GetItemByName(BridgeMessages.LocalStrings.LS284);
                if (tradesMinVolume != null)
                    CustomTradeSize = (double) tradesMinVolume.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS242) is SettingItemSelectorLocalized level2SizeModeSetting)
                    Level2SizeMode = (Level2OrderFlowSizeMode) (int) ((SelectItem) level2SizeModeSetting.Value).Value;

                var level2MinVolume = value.GetItemByName(BridgeMessages.LocalStrings.LS245);
                if (level2MinVolume != null)
                    CustomLevel2MinSize = (double) level2MinVolume.Value;

                var level2MaxVolume = value.GetItemByName(BridgeMessages.LocalStrings.LS247);
                if (level2MaxVolume != null)
                    CustomLevel2MaxSize = (double) level2MaxVolume.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS251) is SettingItemSelectorLocalized coloringModeSetting)
                    Level2ColoringMode = (TradesOrderFlowLevel2ColoringMode) (int) ((SelectItem) coloringModeSetting.Value).Value;

                var tradeMaxPointCount = value.GetItemByName(BridgeMessages.LocalStrings.LS268);
                if (tradeMaxPointCount != null)
                    MaxPointCount = (int) tradeMaxPointCount.Value;

                // Color1 goes to the fill and Color2 to the border, matching how the getter built
                // the PairColor.
                if (value.GetItemByName(BridgeMessages.LocalStrings.LS288) is SettingItemPairColor tradeBuyColor)
                {
                    TradeBuyColor.Color = ((PairColor) tradeBuyColor.Value).Color1;
                    TradeBuyBorderColor.Color = ((PairColor) tradeBuyColor.Value).Color2;
                }

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS291) is SettingItemPairColor tradeSellColor)
                {
                    TradeSellColor.Color = ((PairColor) tradeSellColor.Value).Color1;
                    TradeSellBorderColor.Color = ((PairColor) tradeSellColor.Value).Color2;
                }

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS292) is SettingItemPairColor tradeNoneColor)
                {
                    TradeNoneColor.Color = ((PairColor) tradeNoneColor.Value).Color1;
                    TradeNoneBorderColor.Color = ((PairColor) tradeNoneColor.Value).Color2;
                }

                // LS256 and LS257 are matched here only as SettingItemColor. The buy and sell pair
                // items live under LS288 and LS291, so the names do not collide.
                if (value.GetItemByName(BridgeMessages.LocalStrings.LS254) is SettingItemColor monochromeColorItem)
                    MonochromeColor.Color = monochromeColorItem.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS256) is SettingItemColor bichromeBuyColorItem)
                    BichromeBuyColor.Color = bichromeBuyColorItem.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS257) is SettingItemColor bichromeSellColorItem)
                    BichromeSellColor.Color = bichromeSellColorItem.Value;

                // Heatmap colors are assigned as whole Color values, with no ColorResource in
                // between.
                if (value.GetItemByName(BridgeMessages.LocalStrings.LS258) is SettingItemColor heatmapColorItem1)
                    HeatmapColor1 = heatmapColorItem1.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS260) is SettingItemColor heatmapColorItem2)
                    HeatmapColor2 = heatmapColorItem2.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS262) is SettingItemColor heatmapColorItem3)
                    HeatmapColor3 = heatmapColorItem3.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS264) is SettingItemColor heatmapColorItem4)
                    HeatmapColor4 = heatmapColorItem4.Value;

                if (value.GetItemByName(BridgeMessages.LocalStrings.LS266) is SettingItemColor heatmapColorItem5)
                    HeatmapColor5 = heatmapColorItem5.Value;
            }
        }
    }
}
