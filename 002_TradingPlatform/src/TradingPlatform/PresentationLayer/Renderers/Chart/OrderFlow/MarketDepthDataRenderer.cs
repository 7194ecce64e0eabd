/*
 * Describes one column of a market depth grid: its visibility, width, content alignment, bounds,
 * and the brushes and color resources for bid rows, ask rows and an optional custom background.
 * OnThemeChanged rebuilds the colors from the current ThemeManager theme. The Settings property
 * turns every value into SettingItem entries keyed by cid constants and reads them back, so a
 * settings editor can show and change the column. The getter reads the brush and resource colors,
 * so these must first be assigned by OnThemeChanged or by a settings write. A derived column adds
 * cumulative alignment and cumulative bid and ask colors, appending its items to the base list and
 * applying its keys after the base setter.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class MarketDepthDataRendererColumn : ICustomizable, IThemeChanged
    {
        #region Fields        
        private string _key;
        private string _text;
        private bool _visible;
        private int _width;
        private MarketDepthDataRendererContentAligment _contentAligment;
        private ColorResource _askLevelBackResource;
        private SolidBrush _askTextBrush;

        private ColorResource _bidLevelBackResource;
        private SolidBrush _bidTextBrush;

        /// <summary>
        /// Kept in step with _customColumnBackBrush by the CustomBackColor setter.
        /// </summary>
        private Color _customBackColor;
        private SolidBrush _customColumnBackBrush;
        #endregion Fields

        #region Properties
        public string Key
        {
            get => _key;
            set => _key = value;
        }

        public string Text
        {
            get => _text;
            set => _text = value;
        }

        public bool Visible
        {
            get => _visible;
            set => _visible = value;
        }

        public int Width
        {
            get => _width;
            set => _width = value;
        }

        public MarketDepthDataRendererContentAligment ContentAligment
        {
            get => _contentAligment;
            set => _contentAligment = value;
        }

        public ColorResource AskLevelBackResource { get => _askLevelBackResource; private set => _askLevelBackResource = value; }
        public SolidBrush AskTextBrush { get => _askTextBrush; private set => _askTextBrush = value; }
        public ColorResource BidLevelBackResource { get => _bidLevelBackResource; private set => _bidLevelBackResource = value; }
        public SolidBrush BidTextBrush { get => _bidTextBrush; private set => _bidTextBrush = value; }
        public Color CustomBackColor
        {
            get => _customBackColor;
            // Every assignment builds a new SolidBrush from the value, so the color and brush
            // never disagree; Color.Empty also produces a brush.
            set
            {
                _customBackColor = value;
                CustomColumnBackBrush = new SolidBrush(value);
            }
        }

        public SolidBrush CustomColumnBackBrush { get => _customColumnBackBrush; private set => _customColumnBackBrush = value; }

        /// <summary>
        /// Column bounds as a public mutable field, read by ResizinRectangle on every access.
        /// </summary>
        public Rectangle Rectangle;
        /// <summary>
        /// A 6-pixel strip centered on the right edge and as tall as the column: for X=10, Width=50
        /// (Right=60) it covers x 57 to 63.
        /// </summary>
        public Rectangle ResizinRectangle => new(Rectangle.Right - 3, Rectangle.Y, 6, Rectangle.Height);

        #region ICustomizable
        public virtual IList<SettingItem> Settings
        {
            get
            {
                // One group shared by the alignment, custom color and both pair-color items, so
                // they are grouped together.
                var separatorGroup = new SettingItemSeparatorGroup(string.Empty);
                var contentAlignments = GetContentAligments();

                // A new list is built on each read, so an override can Add to it without changing
                // the base state.
                return new List<SettingItem>()
                {
                    new SettingItemBooleanSwitcher(cid.견,Visible) { Text = loc._(cid.견, locid: cid.건겫)},
                    new SettingItemInteger(cid.겉, Width) {VisibilityMode = VisibilityMode.Hidden },
                    new SettingItemSelectorLocalized(cid.건걠, contentAlignments.GetItemByValue((int)ContentAligment), contentAlignments) {Text = loc._(cid.건걧,locid:cid.건겫), SeparatorGroup = separatorGroup },
                    new SettingItemColor(cid.건것, CustomBackColor) { AllowDisableColor = true, Text = loc._(cid.건겳,locid:cid.건겫), SeparatorGroup = separatorGroup },
                    new SettingItemPairColor(cid.건겶,
                        new PairColor(BidTextBrush.Color, BidLevelBackResource.Color, loc._(cid.걧,locid:cid.건겫), loc._(cid.것,locid:cid.건겫)))
                        {Text = loc._(cid.걤겪,locid:cid.건겫), SeparatorGroup = separatorGroup },
                    new SettingItemPairColor(cid.건겠,
                        new PairColor(AskTextBrush.Color, AskLevelBackResource.Color, loc._(cid.걧,locid:cid.건겫), loc._(cid.것,locid:cid.건겫)))
                        {Text = loc._(cid.걤겐,locid:cid.건겫), SeparatorGroup = separatorGroup },
                };
            }
            set
            {
                // Each key is optional, and a missing key leaves the current value. Values are
                // cast directly, so a present key holding another type throws
                // InvalidCastException.
                var settings = new SettingsHolder(value);
                if (settings.TryGetValue(cid.견, out var setting))
                {
                    Visible = (bool)setting.Value;
                }
                if (settings.TryGetValue(cid.겉, out setting))
                {
                    Width = (int)setting.Value;
                }
                if (settings.TryGetValue(cid.건것, out setting))
                {
                    CustomBackColor = (Color)setting.Value;
                }

                // The pattern match skips null or non-PairColor values. Color1 becomes the text
                // brush and Color2 the level background, the same order the getter uses when it
                // builds the PairColor.
                if (settings.TryGetValue(cid.건겠, out setting) && setting?.Value is PairColor askPairColors)
                {
                    AskTextBrush = new SolidBrush(askPairColors.Color1);
                    AskLevelBackResource = new ColorResource(askPairColors.Color2);
                }

                if (settings.TryGetValue(cid.건겶, out setting) && setting?.Value is PairColor bidPairColors)
                {
                    BidTextBrush = new SolidBrush(bidPairColors.Color1);
                    BidLevelBackResource = new ColorResource(bidPairColors.Color2);
                }

                if (settings.TryGetValue(cid.건걠, out setting))
                {
                    // The selected SelectItem carries a boxed int (0 or 1 from
                    // GetContentAligments), which is unboxed and then cast to the enum.
                    ContentAligment = (MarketDepthDataRendererContentAligment)(int)((SelectItem)setting.Value).Value;
                }
            }
        }
        #endregion ICustomizable
        #endregion Properties

        #region Methods
        /// <summary>
        /// Gives the only two alignment choices, with values 0 and 1. The getters match the current
        /// enum against them by its int value.
        /// </summary>
        protected List<SelectItem> GetContentAligments()
        {
            return new List<SelectItem>()
            {
                new SelectItem(cid.겇걹, 0),
                new SelectItem(cid.겇겂, 1),
            };
        }
        #endregion Methods

        #region IThemeChanged
        /// <summary>
        /// Replaces all brushes and resources with new objects and clears the custom background to
        /// Color.Empty. Level backgrounds use the theme's sell (ask) or buy (bid) color at alpha
        /// 100 of 255, about 39% opacity. Both text brushes use the primary text color.
        /// </summary>
        public virtual void OnThemeChanged()
        {
            CustomBackColor = Color.Empty;

            AskLevelBackResource = new ColorResource(Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.SellColor));
            AskTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);

            BidLevelBackResource = new ColorResource(Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.BuyColor));
            BidTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        }
        #endregion IThemeChanged
    }
    /// <summary>
    /// Adds cumulative alignment and cumulative bid and ask background colors on top of the base
    /// column.
    /// </summary>
    public class MarketDepthSizeCumulatieveDataRendererColumn : MarketDepthDataRendererColumn
    {
        #region Fields
        private MarketDepthDataRendererContentAligment _contentCumulativeAligment;
        private ColorResource _askCumulativeLevelBackResource;
        private ColorResource _bidCumulativeLevelBackResource;
        #endregion Fields

        #region Properties
        public MarketDepthDataRendererContentAligment ContentCumulativeAligment { get => _contentCumulativeAligment; set => _contentCumulativeAligment = value; }
        public ColorResource AskCumulativeLevelBackResource { get => _askCumulativeLevelBackResource; private set => _askCumulativeLevelBackResource = value; }
        public ColorResource BidCumulativeLevelBackResource { get => _bidCumulativeLevelBackResource; private set => _bidCumulativeLevelBackResource = value; }
        #endregion Properties

        #region IThemeChanged
        /// <summary>
        /// The base runs first, then the cumulative backgrounds get the same alpha-100 sell and buy
        /// colors as the plain levels.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            AskCumulativeLevelBackResource = new ColorResource(Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.SellColor));
            BidCumulativeLevelBackResource = new ColorResource(Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.BuyColor));
        }
        #endregion IThemeChanged

        #region ICustomizable
        public override IList<SettingItem> Settings
        {
            get
            {
                // Starts from the base's fresh list and appends the three cumulative items, so
                // they follow the base items.
                var settings = base.Settings;

                var contentAlignments = GetContentAligments();
                // A separate group from the base's group, so the cumulative items form their own
                // section.
                var separatorGroup = new SettingItemSeparatorGroup(string.Empty, 10);

                settings.Add(new SettingItemSelectorLocalized(cid.겨걓, contentAlignments.GetItemByValue((int)ContentCumulativeAligment), contentAlignments) { Text = loc._(cid.겨걻, locid: cid.건겫), SeparatorGroup = separatorGroup });
                settings.Add(new SettingItemColor(cid.겨겈, BidCumulativeLevelBackResource.Color) { Text = loc._(cid.겨걇, locid: cid.건겫), SeparatorGroup = separatorGroup });
                settings.Add(new SettingItemColor(cid.겨검, AskCumulativeLevelBackResource.Color) { Text = loc._(cid.겨걋, locid: cid.건겫), SeparatorGroup = separatorGroup });

                return settings;
            }
            set
            {
                // The base keys are applied first. Only the three cumulative keys are handled
                // below, and each is optional.
                base.Settings = value;
                var settings = new SettingsHolder(value);
                if (settings.TryGetValue(cid.겨검, out var setting))
                {
                    // Changes the Color of the existing ColorResource in place instead of
                    // replacing it, so the resource must already exist, as OnThemeChanged ensures.
                    AskCumulativeLevelBackResource.Color = (Color)setting.Value;
                }
                if (settings.TryGetValue(cid.겨겈, out setting))
                {
                    BidCumulativeLevelBackResource.Color = (Color)setting.Value;
                }
                if (settings.TryGetValue(cid.겨걓, out setting))
                {
                    // Unboxed the same way as the base alignment: the SelectItem value is an int,
                    // 0 or 1, then cast to the enum.
                    ContentCumulativeAligment = (MarketDepthDataRendererContentAligment)(int)((SelectItem)setting.Value).Value;
                }
            }
        }
        #endregion ICustomizable
    }
}
