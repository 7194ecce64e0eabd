/*
 * Renders scalper ladder columns that draw one number per price row. One column shows either the
 * latest trade size or a cumulative size on rows flagged as the last price, colored by the current
 * price direction. An abstract base draws bid, ask or bid/ask values per price level from a
 * liquidity-changes cache, and three subclasses choose which snapshot fields and brushes to show.
 * Each Draw walks Level2Model.Items in order, places row i at Rectangle.Y plus i times
 * Tick_HeightPixel, and only ever widens ColumnWidth to fit the measured text. Settings getters
 * publish color and type items that the setters read back by the same names, and OnThemeChanged
 * resets the colors from the current theme.
 */
using System;
using ScalperInternals;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperColumns
{
    /// <summary>
    /// Column that draws a size value only on rows whose AdditionalType has the Last flag. It uses
    /// three color pairs (up, down, neutral), each pairing a text color with a background color.
    /// </summary>
    internal class TEXT_SIZE_TICS_COL : AbstractScalperColumnRenderer
    {
        /// <summary>
        /// Holds the base Level2Model cast with "as", so it is null when the model is not a
        /// DOMDataModelBase. DrawCellImpl reads RecentCumulativeLevelsCache, CurrentSize and
        /// CurrentPriceDirection through it.
        /// </summary>
        private readonly DOMDataModelBase _scalperModel;

        /// <summary>
        /// The six ColorResource fields are created once in the constructor and then only have
        /// their Color changed, by the Settings setter or OnThemeChanged. The Settings getter pairs
        /// each text color with its background color.
        /// </summary>
        protected readonly ColorResource _positiveBkgdColor;

        protected readonly ColorResource _negativeBkgdColor;

        protected readonly ColorResource _neutralBkgdColor;

        protected readonly ColorResource _positiveTextColor;

        protected readonly ColorResource _negativeTextColor;

        protected readonly ColorResource _neutralTextColor;

        /// <summary>
        /// Reused for every row so each row does not allocate a new rectangle. The background
        /// rectangle spans the full column width, and the text rectangle is inset 2 px on each
        /// side.
        /// </summary>
        private Rectangle _rectangleBkgd;

        private Rectangle _rectangleText;

        /// <summary>
        /// Draw checks this together with Visible, so false hides the values but still runs
        /// base.Draw.
        /// </summary>
        private bool _showLTS;

        /// <summary>
        /// Chooses between the cumulative value from the recent-levels cache and the model's
        /// CurrentSize. The Settings selector maps 0 and 1 onto it through an int cast.
        /// </summary>
        private RecentLastTradeSizeType _visualType;

        public DOMDataModelBase ScalperModel => _scalperModel;

        protected bool ShowLTS
        {
            get
            {
                return _showLTS;
            }
            set
            {
                _showLTS = value;
            }
        }

        /// <summary>
        /// The defaults set here are cumulative mode, values shown and no custom fore color. The
        /// ColorResources keep default colors until OnThemeChanged or the Settings setter assigns
        /// them.
        /// </summary>
        public TEXT_SIZE_TICS_COL(ScalperGeneralSettings generalSetings, Level2ModelBase level2Model, IModifierKeys modifierKeys)
            : base(generalSetings, level2Model, modifierKeys)
        {
            _positiveBkgdColor = new ColorResource();
            _negativeBkgdColor = new ColorResource();
            _neutralBkgdColor = new ColorResource();
            _positiveTextColor = new ColorResource();
            _negativeTextColor = new ColorResource();
            _neutralTextColor = new ColorResource();
            VisualType = RecentLastTradeSizeType.Cumulative;
            AllowCustomizeForeColor = false;
            _scalperModel = base.Level2Model as DOMDataModelBase;
            ShowLTS = true;
        }

        /// <summary>
        /// Also the starting text color in DrawCellImpl, which casts it to SolidBrush. The neutral
        /// text color therefore applies until a row sees an Up or Down direction.
        /// </summary>
        protected override Brush TextBrush => _neutralTextColor.Brush;

        public RecentLastTradeSizeType VisualType
        {
            get
            {
                return _visualType;
            }
            internal set
            {
                _visualType = value;
            }
        }

        public override string ColumnId => Macro.SCALPER_COLUMN_ID_TEXT_SIZE_TICSs();

        public override void Localize()
        {
            base.Localize();
            base.Text = loc._(Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_NAME(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP());
        }

        /// <summary>
        /// The getter hides the inherited font-style and alignment items, then appends the
        /// visual-type selector and three color pairs under one shared separator group. Sort keys
        /// are 20 for the selector, 30/40/50 for up/down/neutral, and 200 for the separator group.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> list = base.Settings;
                SettingItem itemByName = list.GetItemByName(Macro.SCALPER_COLUMN_CUSTOM_FONT_STYLE());
                if (itemByName != null)
                {
                    itemByName.VisibilityMode = VisibilityMode.Hidden;
                }
                SettingItem itemByName2 = list.GetItemByName(Macro.SCALPER_COLUMN_NAME_CONTENT_ALIGNMENT());
                if (itemByName2 != null)
                {
                    itemByName2.VisibilityMode = VisibilityMode.Hidden;
                }
                // The selector's initial item carries the current VisualType as its int value,
                // while its options map trade size to 0 and cumulative size to 1. The setter casts
                // that int back to RecentLastTradeSizeType.
                list.Add(new SettingItemSelectorLocalized(Macro.SCALPER_COLUMN_NAME_VISUAL_TYPE(), new SelectItem(Macro.SCALPER_COLUMN_PRESENTATION_CUMULATIVE_VOLUME(), (int)VisualType), new List<SelectItem>
                {
                    new SelectItem(Macro.SCALPER_COLUMN_RECENT_LAST_TRADES_VISUAL_TYPE_TRADE_SIZE(), 0),
                    new SelectItem(Macro.SCALPER_COLUMN_RECENT_LAST_TRADES_VISUAL_TYPE_CUMULATIVE_SIZE(), 1)
                }, 20)
                {
                    Text = loc._(Macro.SCALPER_COLUMN_NAME_VISUAL_TYPE_DESC(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP())
                });
                SettingItemSeparatorGroup separator = new SettingItemSeparatorGroup(string.Empty, 200);
                // In each PairColor, Color1 is the text color and Color2 the background color. The
                // setter reads them back in the same order.
                list.Add(new SettingItemPairColor(Macro.SCALPER_COLUMN_LAST_PRICE_DIRECTION_UP_COLOR_ID(), new PairColor(_positiveTextColor.Color, _positiveBkgdColor.Color, loc._(Macro.COD_COLOR_CAPTION_BACKGROUND(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP()), loc._(Macro.SCALPER_COLUMN_COLOR_TITLE_TEXT(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP())), 30)
                {
                    Text = Macro.SNIPPET_SCALPER_COLUMN_NAME_DESCR_COLOR_LAST_PRICE_DIRECTION_UP(),
                    SeparatorGroup = separator
                });
                list.Add(new SettingItemPairColor(Macro.SCALPER_COLUMN_LAST_PRICE_DIRECTION_DOWN_COLOR_ID(), new PairColor(_negativeTextColor.Color, _negativeBkgdColor.Color, loc._(Macro.COD_COLOR_CAPTION_BACKGROUND(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP()), loc._(Macro.SCALPER_COLUMN_COLOR_TITLE_TEXT(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP())), 40)
                {
                    Text = Macro.SNIPPET_SCALPER_COLUMN_NAME_DESCR_COLOR_LAST_PRICE_DIRECTION_DOWN(),
                    SeparatorGroup = separator
                });
                list.Add(new SettingItemPairColor(Macro.SCALPER_COLUMN_LAST_PRICE_DIRECTION_NEUTRAL_COLOR_ID(), new PairColor(_neutralTextColor.Color, _neutralBkgdColor.Color, loc._(Macro.COD_COLOR_CAPTION_BACKGROUND(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP()), loc._(Macro.SCALPER_COLUMN_COLOR_TITLE_TEXT(), null, Macro.SCALPER_COLUMN_TEXT_SIZE_TICS_LOC_GROUP())), 50)
                {
                    Text = Macro.SNIPPET_SCALPER_COLUMN_NAME_DESCR_COLOR_LAST_PRICE_DIRECTION_NEUTRAL(),
                    SeparatorGroup = separator
                });
                return list;
            }
            // Each key is optional, so a missing item leaves that color or the visual type
            // unchanged. The local fields are updated before base.Settings receives the full list.
            set
            {
                Dictionary<string, SettingItem> dictionary = new SettingsHolder(value);
                if (dictionary.TryGetValue(Macro.SCALPER_COLUMN_LAST_PRICE_DIRECTION_UP_COLOR_ID(), out var value2))
                {
                    PairColor pairColor = (PairColor)value2.Value;
                    _positiveTextColor.Color = pairColor.Color1;
                    _positiveBkgdColor.Color = pairColor.Color2;
                }
                if (dictionary.TryGetValue(Macro.SCALPER_COLUMN_LAST_PRICE_DIRECTION_DOWN_COLOR_ID(), out value2))
                {
                    PairColor pairColor2 = (PairColor)value2.Value;
                    _negativeTextColor.Color = pairColor2.Color1;
                    _negativeBkgdColor.Color = pairColor2.Color2;
                }
                if (dictionary.TryGetValue(Macro.SCALPER_COLUMN_LAST_PRICE_DIRECTION_NEUTRAL_COLOR_ID(), out value2))
                {
                    PairColor pairColor3 = (PairColor)value2.Value;
                    _neutralTextColor.Color = pairColor3.Color1;
                    _neutralBkgdColor.Color = pairColor3.Color2;
                }
                if (dictionary.TryGetValue(Macro.SCALPER_COLUMN_NAME_VISUAL_TYPE(), out var value3))
                {
                    VisualType = (RecentLastTradeSizeType)((SelectItem)value3.Value).Value;
                }
                base.Settings = value;
            }
        }

        /// <summary>
        /// Draws the base column first, then overlays the per-row values only when the column is
        /// visible and ShowLTS is set.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (Visible && ShowLTS)
            {
                DrawCellImpl(gr, Font, _nameDrawingFormat);
            }
        }

        /// <summary>
        /// The text and background color choices are declared outside the row loop, so they carry
        /// over from one row to the next. A direction other than NoChanged, Up or Down keeps
        /// whichever pair was last chosen. When textFont is null, the general settings'
        /// MainTextFont is used.
        /// </summary>
        protected void DrawCellImpl(Graphics g, Font textFont, StringFormat format)
        {
            ColorResource colorResource = new ColorResource(((SolidBrush)TextBrush).Color);
            ColorResource colorResource2 = _neutralBkgdColor;
            Brush brush = null;
            Font font = ((textFont == null) ? AbstractScalperColumnRenderer.GENERAL_SETTINGS.MainTextFont : textFont);
            // Both rectangles share the row height. The text rectangle starts 2 px right of the
            // column edge and is 4 px narrower. For example, X=100 and Width=80 give a text area
            // of 102..178.
            _rectangleBkgd.Height = (_rectangleText.Height = base.Level2Model.Tick_HeightPixel);
            _rectangleBkgd.X = Rectangle.X;
            _rectangleBkgd.Width = Rectangle.Width;
            _rectangleText.X = _rectangleBkgd.X + 2;
            _rectangleText.Width = _rectangleBkgd.Width - 4;
            for (int i = 0; i < base.Level2Model.Items.Count; i++)
            {
                ScalperDataItemBase scalperDataItemBase = base.Level2Model.Items[i];
                // Only last-price rows get a value; every other row is left blank.
                if (!scalperDataItemBase.AdditionalType.HasFlag(ScalperDataItemAdditionalType.Last))
                {
                    continue;
                }
                double num;
                if (VisualType == RecentLastTradeSizeType.Cumulative)
                {
                    // In cumulative mode a price with no entry in the recent cumulative cache is
                    // skipped entirely, with no background and no text drawn. In trade-size mode
                    // every Last row shows the same CurrentSize.
                    if (!ScalperModel.RecentCumulativeLevelsCache.TryGetLevel(scalperDataItemBase.Price, out PersonalRecentCumulativeSnapshot result))
                    {
                        continue;
                    }
                    num = result.Last.Cumulative;
                }
                else
                {
                    num = ScalperModel.CurrentSize;
                }
                // Row i is placed i row-heights below the column top. For example, Rectangle.Y=30,
                // Tick_HeightPixel=16 and i=3 give Y=78.
                int num2 = Rectangle.Y + i * base.Level2Model.Tick_HeightPixel;
                _rectangleBkgd.Y = num2;
                _rectangleText.Y = num2;
                // Down selects the negative text and background colors and Up selects the positive
                // ones. NoChanged only fills the neutral background and leaves the text color as
                // already chosen.
                if (ScalperModel.CurrentPriceDirection != TradingPlatform.PresentationLayer.Renderers.LadderView.TradePriceDirection.NoChanged)
                {
                    if (ScalperModel.CurrentPriceDirection == TradingPlatform.PresentationLayer.Renderers.LadderView.TradePriceDirection.Down)
                    {
                        colorResource = _negativeTextColor;
                        colorResource2 = _negativeBkgdColor;
                    }
                    else if (ScalperModel.CurrentPriceDirection == TradingPlatform.PresentationLayer.Renderers.LadderView.TradePriceDirection.Up)
                    {
                        colorResource = _positiveTextColor;
                        colorResource2 = _positiveBkgdColor;
                    }
                    if (colorResource2 != null)
                    {
                        brush = colorResource2.Brush;
                    }
                }
                else
                {
                    brush = _neutralBkgdColor.Brush;
                }
                if (brush is not null)
                {
                    g.FillRectangle(brush, _rectangleBkgd);
                }
                // The quantity is formatted for the model's symbol, in lots when
                // DisplayQuantityInLots is set.
                string text = AbstractScalperColumnRenderer.GENERAL_SETTINGS.FormattedValueProvider.FormatQuantity(num, base.Level2Model.Symbol, ScalperRendererBase.DisplayQuantityInLots);
                g.DrawString(text, font, colorResource.Brush, _rectangleText, format);
                // The column widens to the measured text plus 6 px and never shrinks here. A
                // measured width of 40 with ColumnWidth 30 makes it 46.
                int num3 = (int)g.MeasureString(text, font).Width;
                base.ColumnWidth = Math.Max(base.ColumnWidth, num3 + 6);
            }
        }

        /// <summary>
        /// Theme colors replace any custom colors from Settings. Backgrounds take the theme's sell,
        /// buy and secondary text colors, and all three text colors take the secondary back color.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            _negativeBkgdColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
            _positiveBkgdColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            _neutralBkgdColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            _negativeTextColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            _positiveTextColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            _neutralTextColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
        }
    }
    /// <summary>
    /// Base for columns that show a long (bid) and short (ask) value per price level, read from the
    /// ScalperLiquidityChangesCache. DataType decides whether the bid side, the ask side, or both
    /// sides joined by a separator are drawn. Subclasses supply the two values and their brushes
    /// through GetLevelFields.
    /// </summary>
    internal abstract class ANY_LEVEL_COL : AbstractScalperColumnRenderer
    {
        private const string TWO_CHARS_STRING = "x";

        private const char MINUS_CHAR = '-';

        /// <summary>
        /// Per-price source of PersonalSnapshot levels, looked up by each row's price in Draw.
        /// </summary>
        private readonly ScalperLiquidityChangesCache _dataProvider;

        /// <summary>
        /// Each text segment is drawn right-aligned and vertically centered in its own measured
        /// rectangle, without wrapping. It is cut with an ellipsis when the segment had to be
        /// narrowed to stay in the column.
        /// </summary>
        private readonly StringFormat _textColumnsStringFormat;

        private Color _positiveColor;

        protected Brush PositiveBrush;

        private Color _negativeColor;

        protected Brush NegativeBrush;

        protected bool Format;

        protected bool Minus;

        /// <summary>
        /// Each assignment also creates a new SolidBrush, so PositiveBrush and NegativeBrush stay
        /// null until the color is first set by OnThemeChanged or the Settings setter.
        /// </summary>
        protected Color PositiveColor
        {
            get
            {
                return _positiveColor;
            }
            set
            {
                _positiveColor = value;
                PositiveBrush = new SolidBrush(_positiveColor);
            }
        }

        protected Color NegativeColor
        {
            get
            {
                return _negativeColor;
            }
            set
            {
                _negativeColor = value;
                NegativeBrush = new SolidBrush(_negativeColor);
            }
        }

        protected bool AllowCustomizeChangeColors { get; set; }

        public DataProviderType DataType { get; set; }

        /// <summary>
        /// Returns the bid-side value and brush and the ask-side value and brush for one cached
        /// level. Draw skips a row when the values are zero on the sides being shown.
        /// </summary>
        protected abstract (double longValue, Brush longBrush, double shortValue, Brush shortBrush) GetLevelFields(PersonalSnapshot level);

        /// <summary>
        /// Raised by the "average settings" context-menu item added in GetCurrentMenuItems.
        /// </summary>
        public event Action OnAverageSettingsClick;

        /// <summary>
        /// Defaults are formatted quantities, minus-width padding, centered content and
        /// customizable colors. TRADES_COUNT_COL turns the first and last of these off.
        /// </summary>
        public ANY_LEVEL_COL(ScalperGeneralSettings generalSetings, Level2ModelBase level2Model, ScalperLiquidityChangesCache dataProvider, IModifierKeys modifierKeys)
            : base(generalSetings, level2Model, modifierKeys)
        {
            _dataProvider = dataProvider;
            Format = true;
            Minus = true;
            ContentAligment = NativeAlignment.Center;
            AllowCustomizeChangeColors = true;
            AllowCustomizeContentAligment = true;
            _textColumnsStringFormat = new StringFormat
            {
                Alignment = StringAlignment.Far,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.NoWrap
            };
        }

        /// <summary>
        /// For each row with a cached level, the method measures the segments to draw, places the
        /// group according to the column alignment, then draws bid, separator and ask left to
        /// right. Each segment is clipped to the column's right edge.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (base.Level2Model == null || !Visible)
            {
                return;
            }
            Font font = ((Font == null) ? AbstractScalperColumnRenderer.GENERAL_SETTINGS.MainTextFont : Font);
            Brush textBrush = TextBrush;
            // Formatting is used only when it is enabled and a FormattedValueProvider exists;
            // otherwise the raw double is printed with ToString.
            bool flag = Format && AbstractScalperColumnRenderer.GENERAL_SETTINGS.FormattedValueProvider != null;
            // Bid and ask are each drawn for their own type and for BidAsk, and the separator only
            // for BidAsk.
            bool flag2 = DataType == DataProviderType.DataProviderBid || DataType == DataProviderType.DataProviderBidAsk;
            bool flag3 = DataType == DataProviderType.DataProviderBidAsk;
            bool flag4 = DataType == DataProviderType.DataProviderAsk || DataType == DataProviderType.DataProviderBidAsk;
            RectangleF layoutRectangle = new RectangleF
            {
                Height = base.Level2Model.Tick_HeightPixel
            };
            for (int i = 0; i < base.Level2Model.Items.Count; i++)
            {
                ScalperDataItemBase scalperDataItemBase = base.Level2Model.Items[i];
                if (!_dataProvider.TryGetLevel(scalperDataItemBase.Price, out var value))
                {
                    continue;
                }
                (double longValue, Brush longBrush, double shortValue, Brush shortBrush) tuple = GetLevelFields(value);
                double item = tuple.longValue;
                Brush item2 = tuple.longBrush;
                double item3 = tuple.shortValue;
                Brush item4 = tuple.shortBrush;
                // A row is skipped when both values are zero. In single-side mode it is also
                // skipped when the shown side is zero, even if the hidden side is not.
                if (item == 0.0 && item3 == 0.0)
                {
                    continue;
                }
                if (DataType == DataProviderType.DataProviderBid && item == 0.0)
                {
                    continue;
                }
                if (DataType == DataProviderType.DataProviderAsk && item3 == 0.0)
                {
                    continue;
                }
                int num = Rectangle.Y + i * base.Level2Model.Tick_HeightPixel;
                // Width starts at 0 so the first drawn segment begins exactly at the computed X
                // when the bid part is absent.
                layoutRectangle.Width = 0f;
                layoutRectangle.Y = num;
                float num2 = 0f;
                string text = string.Empty;
                SizeF sizeF = SizeF.Empty;
                if (flag2)
                {
                    text = (flag ? AbstractScalperColumnRenderer.GENERAL_SETTINGS.FormattedValueProvider.FormatQuantity(item, base.Level2Model.Symbol, ScalperRendererBase.DisplayQuantityInLots) : item.ToString());
                    // With Minus set, a non-negative bid value is measured with a leading '-' that
                    // is not drawn, so its reserved width is one character wider than the text. On
                    // the ask side this applies only to values above zero.
                    sizeF = gr.MeasureString((Minus && item >= 0.0) ? new StringBuilder().Append('-').Append(text).ToString() : text, font);
                    num2 += sizeF.Width;
                }
                SizeF sizeF2 = SizeF.Empty;
                if (flag3)
                {
                    sizeF2 = gr.MeasureString(Macro.SCALPER_COLUMN_SEPARATOR(), font);
                    num2 += sizeF2.Width;
                }
                string text2 = string.Empty;
                SizeF sizeF3 = SizeF.Empty;
                if (flag4)
                {
                    text2 = (flag ? AbstractScalperColumnRenderer.GENERAL_SETTINGS.FormattedValueProvider.FormatQuantity(item3, base.Level2Model.Symbol, ScalperRendererBase.DisplayQuantityInLots) : item3.ToString());
                    sizeF3 = gr.MeasureString((Minus && item3 > 0.0) ? new StringBuilder().Append('-').Append(text2).ToString() : text2, font);
                    num2 += sizeF3.Width;
                }
                switch (_nameDrawingFormat.Alignment)
                {
                    case StringAlignment.Near:
                        layoutRectangle.X = (Format ? Rectangle.X : (Rectangle.X + 2));
                        break;
                    case StringAlignment.Center:
                        // For BidAsk, centering puts the middle of the separator on the column
                        // midline. For example, X=100, Width=80, bid width 20 and separator width
                        // 6 give 140-20-3=117, so the separator spans 137..143. Single-side mode
                        // centers the whole measured width.
                        layoutRectangle.X = (flag3 ? (Rectangle.X + Rectangle.Width / 2 - sizeF.Width - sizeF2.Width / 2f) : (Rectangle.X + Rectangle.Width / 2 - num2 / 2f));
                        break;
                    case StringAlignment.Far:
                        layoutRectangle.X = Rectangle.Right - num2;
                        break;
                }
                // The group is never placed left of the column. It falls back to the Near
                // position, which sits 2 px in when formatting is off.
                if (layoutRectangle.X < Rectangle.X)
                {
                    layoutRectangle.X = (Format ? Rectangle.X : (Rectangle.X + 2));
                }
                if (flag2)
                {
                    // A segment starting past the right edge ends the row, and no width update is
                    // made for it.
                    if (layoutRectangle.X > Rectangle.Right)
                    {
                        continue;
                    }
                    layoutRectangle.Width = sizeF.Width;
                    // The segment is narrowed by its overflow so it ends at the column edge. For
                    // example, X=170, width 20 and Right=180 give width 10.
                    if (layoutRectangle.Right > Rectangle.Right)
                    {
                        float num3 = Rectangle.Right - layoutRectangle.Right;
                        layoutRectangle.Width += num3;
                    }
                    gr.DrawString(text, font, item2, layoutRectangle, _textColumnsStringFormat);
                }
                if (flag3)
                {
                    // Each following segment starts where the previous one ended, using the
                    // possibly narrowed width.
                    layoutRectangle.X += layoutRectangle.Width;
                    if (layoutRectangle.X > Rectangle.Right)
                    {
                        continue;
                    }
                    layoutRectangle.Width = sizeF2.Width;
                    if (layoutRectangle.Right > Rectangle.Right)
                    {
                        layoutRectangle.Width += Rectangle.Right - layoutRectangle.Right;
                    }
                    gr.DrawString(Macro.SCALPER_COLUMN_SEPARATOR(), font, textBrush, layoutRectangle, _textColumnsStringFormat);
                }
                if (flag4)
                {
                    layoutRectangle.X += layoutRectangle.Width;
                    if (layoutRectangle.X > Rectangle.Right)
                    {
                        continue;
                    }
                    layoutRectangle.Width = sizeF3.Width;
                    if (layoutRectangle.Right > Rectangle.Right)
                    {
                        layoutRectangle.Width += Rectangle.Right - layoutRectangle.Right;
                    }
                    gr.DrawString(text2, font, item4, layoutRectangle, _textColumnsStringFormat);
                }
                // The column grows to the unclipped total measured width plus 6 px and never
                // shrinks here.
                base.ColumnWidth = Math.Max(base.ColumnWidth, (int)num2 + 6);
            }
        }

        public override void Localize()
        {
            base.Localize();
            base.Text = loc._(Macro.SCALPER_COLUMN_TEXT_INDENT_NAME(), null, Macro.SCALPER_COLUMN_INDENT_LOC_GROUP());
        }

        /// <summary>
        /// Rebuilds both brushes from the theme's buy and sell colors, which replaces any custom
        /// pair chosen in Settings.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            PositiveColor = ThemeManager.Instance.CurrentTheme.BuyColor;
            NegativeColor = ThemeManager.Instance.CurrentTheme.SellColor;
        }

        /// <summary>
        /// Copies the base menu, or starts an empty list if the base returns null. It then appends
        /// a separator and an item that closes the menu and raises OnAverageSettingsClick.
        /// </summary>
        public override IEnumerable<NativeMenuItem> GetCurrentMenuItems()
        {
            List<NativeMenuItem> list = base.GetCurrentMenuItems()?.ToList() ?? new List<NativeMenuItem>();
            list.Add(new NativeMenuSeparator());
            list.Add(new NativeMenuItem
            {
                Action = OnAverageSettingsMenu,
                Text = loc._(Macro.SCALPER_COLUMN_AVERAGE_SETTINGS_NAME(), null, Macro.SCALPER_COLUMN_INDENT_LOC_GROUP()),
                ClickType = NativeMenuClickType.Close
            });
            return list;
        }

        /// <summary>
        /// The positive/negative color pair is added only when AllowCustomizeChangeColors is true.
        /// When the column is Hidden, every item, inherited ones included, is marked hidden.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> list = base.Settings;
                SettingItemSeparatorGroup separator = new SettingItemSeparatorGroup(string.Empty, 200);
                if (AllowCustomizeChangeColors)
                {
                    list.Add(new SettingItemPairColor(Macro.SCALPER_COLUMN_NAME_POSITIVE_NEGATIVE_COLOR(), new PairColor(PositiveColor, NegativeColor, loc._(Macro.COD_COLOR_NAME_POSITIVE(), null, Macro.SCALPER_COLUMN_INDENT_LOC_GROUP()), loc._(Macro.COD_COLOR_NAME_NEGATIVE(), null, Macro.SCALPER_COLUMN_INDENT_LOC_GROUP())), 0)
                    {
                        Text = loc._(Macro.COD_COLOR_CAPTION_TEXT(), null, Macro.SCALPER_COLUMN_INDENT_LOC_GROUP()),
                        SortIndex = 200,
                        SeparatorGroup = separator
                    });
                }
                if (Hidden)
                {
                    foreach (SettingItem item in list)
                    {
                        item.VisibilityMode = VisibilityMode.Hidden;
                    }
                }
                return list;
            }
            // The base settings are applied first. The color pair is then read only if an item
            // with that name is a SettingItemPairColor holding a PairColor, and Color1 becomes
            // positive and Color2 negative.
            set
            {
                base.Settings = value;
                if (value.GetItemByName(Macro.SCALPER_COLUMN_NAME_POSITIVE_NEGATIVE_COLOR()) is SettingItemPairColor { Value: PairColor value2 })
                {
                    PositiveColor = value2.Color1;
                    NegativeColor = value2.Color2;
                }
            }
        }

        private void OnAverageSettingsMenu(NativeMenuItem item)
        {
            OnAverageSettingsClick?.Invoke();
        }
    }
    /// <summary>
    /// Shows each side's Cumulative value, colored by its change from PrevCumulative: the text
    /// brush if unchanged, positive if it rose and negative if it fell.
    /// </summary>
    internal class TOTAL_AVERAGE_COL : ANY_LEVEL_COL
    {
        public override string ColumnId
        {
            get
            {
                // Any DataType other than Bid or Ask, BidAsk included, maps to the bid/ask column
                // id.
                switch (DataType)
                {
                    case DataProviderType.DataProviderBid:
                        return Macro.SCALPER_COLUMN_ID_INDENT_BID_AVERAGE();
                    case DataProviderType.DataProviderAsk:
                        return Macro.SCALPER_COLUMN_ID_INDENT_ASK_AVERAGE();
                    default:
                        return Macro.SCALPER_COLUMN_ID_INDENT_BIDASK_AVERAGE();
                }
            }
        }

        public TOTAL_AVERAGE_COL(ScalperGeneralSettings generalSetings, Level2ModelBase level2Model, ScalperLiquidityChangesCache dataProvider, IModifierKeys modifierKeys)
            : base(generalSetings, level2Model, dataProvider, modifierKeys)
        {
        }

        public override void Localize()
        {
            base.Localize();
            // Only the three known data types set a header. Any other value keeps the text set by
            // the base Localize.
            switch (DataType)
            {
                case DataProviderType.DataProviderBidAsk:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_TOTAL_AVERAGE_BIDASK(), null, Macro.SCALPER_COLUMN_COD_TOTAL_AVERAGE_LOC_GROUP());
                    break;
                case DataProviderType.DataProviderBid:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_TOTAL_AVERAGE_BID(), null, Macro.SCALPER_COLUMN_COD_TOTAL_AVERAGE_LOC_GROUP());
                    break;
                case DataProviderType.DataProviderAsk:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_TOTAL_AVERAGE_ASK(), null, Macro.SCALPER_COLUMN_COD_TOTAL_AVERAGE_LOC_GROUP());
                    break;
            }
        }

        protected override (double longValue, Brush longBrush, double shortValue, Brush shortBrush) GetLevelFields(PersonalSnapshot level)
        {
            // The bid and ask brushes are chosen independently, so one side can be colored while
            // the other uses the plain text brush.
            Brush item = (level.Bid.PrevCumulative == level.Bid.Cumulative) ? TextBrush : ((level.Bid.PrevCumulative < level.Bid.Cumulative) ? base.PositiveBrush : NegativeBrush);
            Brush item2 = (level.Ask.PrevCumulative == level.Ask.Cumulative) ? TextBrush : ((level.Ask.PrevCumulative < level.Ask.Cumulative) ? base.PositiveBrush : NegativeBrush);
            return (level.Bid.Cumulative, item, level.Ask.Cumulative, item2);
        }
    }
    /// <summary>
    /// Shows each side's LiquidityChangesCount as plain ToString text in the text brush. The
    /// constructor turns off quantity formatting, minus-width padding and the color setting item.
    /// </summary>
    internal class TRADES_COUNT_COL : ANY_LEVEL_COL
    {
        public override string ColumnId
        {
            get
            {
                switch (DataType)
                {
                    case DataProviderType.DataProviderBid:
                        return Macro.SCALPER_COLUMN_ID_TRADES_BID_AVERAGE();
                    case DataProviderType.DataProviderAsk:
                        return Macro.SCALPER_COLUMN_ID_TRADES_ASK_AVERAGE();
                    default:
                        return Macro.SCALPER_COLUMN_ID_TRADES_BIDASK_AVERAGE();
                }
            }
        }

        public TRADES_COUNT_COL(ScalperGeneralSettings generalSetings, Level2ModelBase level2Model, ScalperLiquidityChangesCache dataProvider, IModifierKeys modifierKeys)
            : base(generalSetings, level2Model, dataProvider, modifierKeys)
        {
            Minus = false;
            Format = false;
            AllowCustomizeChangeColors = false;
        }

        public override void Localize()
        {
            base.Localize();
            switch (DataType)
            {
                case DataProviderType.DataProviderBidAsk:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_TRADES_BIDASK_AVERAGE(), null, Macro.SCALPER_COLUMN_COD_TRADES_AVERAGE_LOC_GROUP());
                    break;
                case DataProviderType.DataProviderBid:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_TRADES_BID_AVERAGE(), null, Macro.SCALPER_COLUMN_COD_TRADES_AVERAGE_LOC_GROUP());
                    break;
                case DataProviderType.DataProviderAsk:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_TRADES_ASK_AVERAGE(), null, Macro.SCALPER_COLUMN_COD_TRADES_AVERAGE_LOC_GROUP());
                    break;
            }
        }

        protected override (double longValue, Brush longBrush, double shortValue, Brush shortBrush) GetLevelFields(PersonalSnapshot level)
        {
            // Both sides use TextBrush, so the positive and negative colors never apply to this
            // column.
            return (level.Bid.LiquidityChangesCount, TextBrush, level.Ask.LiquidityChangesCount, TextBrush);
        }
    }
    /// <summary>
    /// Shows each side's ChangeSize, colored by its sign: zero uses the text brush, positive the
    /// positive brush and negative the negative brush.
    /// </summary>
    internal class VOLUME_TIC_AVERAGE_COL : ANY_LEVEL_COL
    {
        public override string ColumnId
        {
            get
            {
                switch (DataType)
                {
                    case DataProviderType.DataProviderBid:
                        return Macro.SCALPER_COLUMN_ID_VOLUME_TIC_BID_AVERAGE();
                    case DataProviderType.DataProviderAsk:
                        return Macro.SCALPER_COLUMN_ID_VOLUME_TIC_ASK_AVERAGE();
                    default:
                        return Macro.SCALPER_COLUMN_ID_VOLUME_TIC_BIDASK_AVERAGE();
                }
            }
        }

        public VOLUME_TIC_AVERAGE_COL(ScalperGeneralSettings generalSetings, Level2ModelBase level2Model, ScalperLiquidityChangesCache dataProvider, IModifierKeys modifierKeys)
            : base(generalSetings, level2Model, dataProvider, modifierKeys)
        {
        }

        public override void Localize()
        {
            base.Localize();
            switch (DataType)
            {
                case DataProviderType.DataProviderBidAsk:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_VOLUME_TIC_BIDASK_AVERAGE(), null, Macro.SCALPER_COLUMN_COD_VOLUME_TIC_AVERAGE_LOC_GROUP());
                    break;
                case DataProviderType.DataProviderBid:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_VOLUME_TIC_BID_AVERAGE(), null, Macro.SCALPER_COLUMN_COD_VOLUME_TIC_AVERAGE_LOC_GROUP());
                    break;
                case DataProviderType.DataProviderAsk:
                    base.Text = loc._(Macro.SCALPER_COLUMN_COD_VOLUME_TIC_ASK_AVERAGE(), null, Macro.SCALPER_COLUMN_COD_VOLUME_TIC_AVERAGE_LOC_GROUP());
                    break;
            }
        }

        protected override (double longValue, Brush longBrush, double shortValue, Brush shortBrush) GetLevelFields(PersonalSnapshot level)
        {
            // A ChangeSize of zero on a side hides that side in single-side mode. In BidAsk mode
            // the row is skipped only when both sides are zero.
            Brush item = (level.Bid.ChangeSize == 0.0) ? TextBrush : ((level.Bid.ChangeSize > 0.0) ? base.PositiveBrush : NegativeBrush);
            Brush item2 = (level.Ask.ChangeSize == 0.0) ? TextBrush : ((level.Ask.ChangeSize > 0.0) ? base.PositiveBrush : NegativeBrush);
            return (level.Bid.ChangeSize, item, level.Ask.ChangeSize, item2);
        }
    }
}
