/*
 * Draws one horizontal bar for each level2 row, sized by that row's cumulative value relative to
 * the largest cumulative in the model, with the formatted cumulative drawn over the bar. Bars
 * start from the left or right edge, depending on Alignment. OnThemeChanged sets the buy and sell
 * colors from the current theme. The Settings setter can replace those colors and the alignment,
 * and the getter exposes them again as setting items. Draw gets its values and brushes through the
 * virtual helpers GetMaxCumulative, GetCumulativeData and GetBrushes, so a subclass can change
 * what is charted without changing the drawing.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Presentation.Level2.Columns
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using Renderers;
    using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
    using Plugins;

    /// <summary>
    /// Represents volume/cumulative chart level2 column view.
    /// </summary>
    internal class VolumesChartColumnView : Level2ColumnViewBase
    {
        #region Fields

        /// <summary>
        /// Alignment type for column.
        /// </summary>
        private TradingPlatform.BusinessLayer.NativeAlignment alignment;

        #endregion

        /// <inheritdoc cref="IRendererObject.ColumnId"/>
        public override string ColumnId => Strings.Scalper.VolumesChartColumnId();

        /// <summary>
        /// Current column alignment.
        /// </summary>
        public TradingPlatform.BusinessLayer.NativeAlignment Alignment
        {
            get => alignment;
            set => alignment = value;
        }

        /// <summary>
        /// The "Buy" back color.
        /// </summary>
        protected readonly ColorResource buyBackColor = new();

        /// <summary>
        /// The "Buy" text color.
        /// </summary>
        protected readonly ColorResource buyTextColor = new();

        /// <summary>
        /// The "Sell" back color.
        /// </summary>
        protected readonly ColorResource sellBackColor = new();

        /// <summary>
        /// The "Sell" text color.
        /// </summary>
        protected readonly ColorResource sellTextColor = new();

        /// <summary>
        /// Creates <see cref="VolumesChartColumnView"/> instance.
        /// </summary>
        public VolumesChartColumnView(TradingPlatform.PresentationLayer.Renderers.Scalper.Model.ScalperGeneralSettings generalSettings, Level2ModelBase renderer, IModifierKeys keys) : base(generalSettings, renderer, keys)
        {
            // Both the content alignment and the bar alignment start on the left; a saved
            // Alignment setting can later change the bar side.
            ContentAligment = TradingPlatform.BusinessLayer.NativeAlignment.Left;
            Alignment = TradingPlatform.BusinessLayer.NativeAlignment.Left;
            // The text brush in Draw always comes from the buy/sell text colors, so the generic
            // fore color option is turned off.
            AllowCustomizeForeColor = false;
        }

        /// <inheritdoc cref="IRender.Draw"/>
        public override void Draw(Graphics gr)
        {
            // The base drawing runs even when the model is missing or the column is hidden; only
            // the bars are skipped.
            base.Draw(gr);
            if (level2Model == null || !Visible)
                return;
            try
            {
                var font = Font ?? generalSettings.MainTextFont;
                // Both rectangles are reused for every row; only their height is fixed here, and
                // X, Y and Width are set again inside the loop.
                Rectangle barRectangle = new()
                {
                    Height = level2Model.Tick_HeightPixel
                };
                Rectangle rectangle = new()
                {
                    Height = level2Model.Tick_HeightPixel
                };

                // The maximum is computed once per frame and is the denominator for every bar; it
                // is NaN only when there are no items, and then the loop does not run.
                var value = GetMaxCumulative();

                for (int index = 0; index < level2Model.Items.Count; index++)
                {
                    // The index is always below Items.Count here, so the NaN/empty-string branch
                    // of GetCumulativeData is not reached from this loop.
                    var (cumulative, volume) = GetCumulativeData(index);
                    // The row top is the column top plus whole tick heights, e.g. Y 10, tick
                    // height 18, index 3 gives 64.
                    int num = Rectangle.Y + index * level2Model.Tick_HeightPixel;
                    // The text rectangle is reset each row because the padding below shrinks it.
                    rectangle.X = Rectangle.X;
                    rectangle.Width = Rectangle.Width;
                    rectangle.Y = num;
                    // Rows with a zero, negative or NaN cumulative draw nothing, because NaN > 0
                    // is false.
                    if (cumulative > 0)
                    {
                        var (backBrush, textBrush) = GetBrushes(index, cumulative);

                        float num2 = gr.MeasureString(volume, font).Width;
                        // MinTextWidth only grows: it keeps the widest text seen so far plus 6
                        // pixels.
                        MinTextWidth = Math.Max(MinTextWidth, (int)num2 + 6);
                        // This is the bar's share of the column, e.g. cumulative 50 with a maximum
                        // of 200 gives 0.25, and at width 120 that is a 30-pixel bar.
                        double num3 = cumulative / value;
                        int num4 = (int)(num3 * Rectangle.Width);
                        // Caps the bar at the column width.
                        if (num4 > Rectangle.Width)
                            num4 = Rectangle.Width;
                        // With right alignment the bar ends at the right edge, e.g. Right 300 and
                        // a 30-pixel bar give X 270.
                        barRectangle.X = NativeAlignment.Left == Alignment ? Rectangle.Left : Rectangle.Right - num4;
                        barRectangle.Y = num;
                        barRectangle.Width = num4;
                        gr.FillRectangle(backBrush, barRectangle);
                        // Insets the text by 2 pixels on each side of the column.
                        rectangle.X += 2;
                        rectangle.Width -= 4;

                        gr.DrawString(volume, font, textBrush, rectangle, TextFormat);
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure is logged, and the remaining rows are not drawn in this frame.
                Core.Instance.Loggers.Log(exception);
            }
        }

        /// <inheritdoc cref="ILocalizable.Localize"/>
        public override void Localize()
        {
            base.Localize();
            // The header is looked up in the scalper localization group, so it follows language
            // changes.
            HeaderText = TradingPlatform.BusinessLayer.loc._(Strings.Scalper.VolumesChartHeader(), null, Strings.Scalper.LocalizationGroup());
        }

        /// <inheritdoc cref="PresentationObjectBase.OnThemeChanged"/>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // Backgrounds use the theme's buy/sell color at alpha 100 of 255, so the text stays
            // readable over them. Both text colors use the primary text color. A theme change
            // overwrites any colors loaded through Settings.
            buyBackColor.Color = Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.BuyColor);
            buyTextColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            sellBackColor.Color = Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.SellColor);
            sellTextColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }

        /// <summary>
        /// Gets cumulative data.
        /// </summary>
        /// <param name="index">Data array index.</param>
        public virtual (double, String) GetCumulativeData(int index)
        {
            // An index past the end yields NaN and an empty string. If FormattedValueProvider is
            // null, the text is null.
            return level2Model.Items.Count > index ?
                (level2Model.Items[index].Cumulative,
                 generalSettings.FormattedValueProvider?.FormatQuantity(level2Model.Items[index].Cumulative, level2Model.Symbol, DisplayQuantityInLots)) :
                (double.NaN, string.Empty);
        }

        /// <summary>
        /// Gets max cumulative value.
        /// </summary>
        public virtual double GetMaxCumulative()
        {
            // The null-conditional chain returns NaN when the model or its Items is null, as well
            // as when Items is empty.
            return level2Model?.Items?.Count > 0 ? level2Model.Items.Max(item => item.Cumulative) : double.NaN;
        }
        
        /// <summary>
        /// Get back and text brush based on item data.
        /// </summary>
        public virtual (Brush, Brush) GetBrushes(int index, double val) => (level2Model.Items[index].Type == 0 ? buyBackColor.Brush : sellBackColor.Brush, level2Model.Items[index].Type == 0 ? buyTextColor.Brush : sellTextColor.Brush);

        /// <inheritdoc/>
        public override System.Collections.Generic.IList<TradingPlatform.BusinessLayer.SettingItem> Settings
        {
            get
            {
                // Adds to the base settings list, so the base items keep their own entries and
                // order.
                var settings = base.Settings;
                var separatorGroup = new TradingPlatform.BusinessLayer.SettingItemSeparatorGroup(string.Empty, 200);
                System.Collections.Generic.List<TradingPlatform.BusinessLayer.SelectItem> list = new()
                {
                    new(Strings.Scalper.AlignmentLeftText(), (int)NativeAlignment.Left),
                    new(Strings.Scalper.AlignmentRightText(), (int)NativeAlignment.Right),
                };
                // The alignment selector goes right after the custom fore color item and shares
                // its separator group; without that item, it gets sort index 20 and no group.
                var customForeColorItem = settings.GetItemByName(Strings.Scalper.CustomForeColorSettingName());
                settings.Add(new TradingPlatform.BusinessLayer.SettingItemSelectorLocalized(Strings.Scalper.AlignmentSettingName(), new TradingPlatform.BusinessLayer.SelectItem(Strings.Scalper.AlignmentSelectedItemText(), (int)Alignment), list)
                {
                    Text = TradingPlatform.BusinessLayer.loc._(Strings.Scalper.AlignmentSettingName(), null, Strings.Scalper.LocalizationGroup()),
                    SortIndex = customForeColorItem == null ? 20 : customForeColorItem.SortIndex + 1,
                    SeparatorGroup = customForeColorItem?.SeparatorGroup
                });


                // In each PairColor, Color1 is the text color and Color2 is the back color; the
                // setter reads them in the same order.
                settings.Add(new TradingPlatform.BusinessLayer.SettingItemPairColor(Strings.Scalper.BuyColorsSettingName(), new TradingPlatform.BusinessLayer.PairColor(buyTextColor.Color, buyBackColor.Color, TradingPlatform.BusinessLayer.loc._(Strings.Scalper.TextColorText(), null, Strings.Scalper.LocalizationGroup()), TradingPlatform.BusinessLayer.loc._(Strings.Scalper.BackColorText(), null, Strings.Scalper.LocalizationGroup())), 30)
                {
                    Text = Strings.Scalper.BuyColorsText(),
                    SeparatorGroup = separatorGroup,
                });
                settings.Add(new TradingPlatform.BusinessLayer.SettingItemPairColor(Strings.Scalper.SellColorsSettingName(), new TradingPlatform.BusinessLayer.PairColor(sellTextColor.Color, sellBackColor.Color, TradingPlatform.BusinessLayer.loc._(Strings.Scalper.TextColorText(), null, Strings.Scalper.LocalizationGroup()), TradingPlatform.BusinessLayer.loc._(Strings.Scalper.BackColorText(), null, Strings.Scalper.LocalizationGroup())), 30)
                {
                    Text = Strings.Scalper.SellColorsText(),
                    SeparatorGroup = separatorGroup
                });
                return settings;
            }
            set
            {
                // The setter reads this column's own items first and then passes the whole
                // original list on to the base.
                var settings = new TradingPlatform.BusinessLayer.SettingsHolder(value);
                if (settings.TryGetValue(Strings.Scalper.BuyColorsSettingName(), out var color))
                {
                    var value1 = (TradingPlatform.BusinessLayer.PairColor)color.Value;
                    buyTextColor.Color = value1.Color1;
                    buyBackColor.Color = value1.Color2;
                }
                if (settings.TryGetValue(Strings.Scalper.SellColorsSettingName(), out color))
                {
                    var value1 = (TradingPlatform.BusinessLayer.PairColor)color.Value;
                    sellTextColor.Color = value1.Color1;
                    sellBackColor.Color = value1.Color2;
                }
                if (settings.TryGetValue(Strings.Scalper.AlignmentSettingName(), out var color2))
                {
                    // The selected item's Value holds the int cast of the enum, as built in the
                    // getter's list, so it converts straight back to NativeAlignment.
                    Alignment = (NativeAlignment)(int)((TradingPlatform.BusinessLayer.SelectItem)color2.Value).Value;
                }

                // The base receives the full unfiltered list, including the items handled above.
                base.Settings = value;
            }
        }

        /// <summary>
        /// Total column text.
        /// </summary>
        public override string TotalText => string.Empty;

        /// <summary>
        /// Total column value.
        /// </summary>
        public override double TotalValue => double.NaN;
    }
}
