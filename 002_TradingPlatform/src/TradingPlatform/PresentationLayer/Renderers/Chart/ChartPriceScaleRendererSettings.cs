/*
 * Exposes the price (Y) axis appearance as a list of editable setting items and applies such a
 * list back onto the inherited scale properties. The Settings getter packs the grid line options
 * and the font and colour items into one group keyed by str.yAxisGrid. The setter unpacks that
 * same group by key, and it also accepts custom marking and highlight grid items that the getter
 * never emits. ThemeChanged reloads the colours from the current theme, but only when
 * Utils.ResetLayouts is set.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Price scale renderer settings.
    /// </summary>
    public class ChartPriceScaleRendererSettings : ChartNumberScaleRendererSettings
    {
        /// <summary>
        /// Price scale renderer settings constructor.
        /// </summary>
        public ChartPriceScaleRendererSettings()
        {
            // Going through the write-only property rebuilds gridPriceHLPen with Utils.ProcessPen,
            // so the highlight pen starts out solid.
            GridPriceHighlightStyle = LineStyle.Solid;
        }

        /// <summary>
        /// Both custom Y marking values can change only through the Settings setter.
        /// </summary>
        private bool useCustomYMarkings;
        public bool UseCustomYMarkings
        {
            get => useCustomYMarkings;
            private set => useCustomYMarkings = value;
        }

        /// <summary>
        /// Stays 1 until a Settings assignment supplies a scaleCustomYMarkingValue entry.
        /// </summary>
        private double customYMarkingValue = 1;
        public double CustomYMarkingValue 
        {
            get => customYMarkingValue;
            private set => customYMarkingValue = value; 
        }

        /// <summary>
        /// Write-only: it stores nothing itself and only rebuilds gridPriceHLPen with the new
        /// style, so the style can be read back only from the pen.
        /// </summary>
        private LineStyle GridPriceHighlightStyle
        {
            set
            {
                gridPriceHLPen = Utils.ProcessPen(gridPriceHLPen, value);
            }
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                // --- grid

                var separatorGroup = new SettingItemSeparatorGroup(loc._(str.grid), 30);

                var generalSettingsItemsList = new List<SettingItem>();
                generalSettingsItemsList.Add(new SettingItemLineOptions(str.gridLines, new BusinessLayer.Utils.LineOptions { Color = ScaleGridColor, LineStyle = ScaleGridStyle, Width = ScaleGridWidth, Enabled = ScaleGridVisibility }, 0)
                {
                    SeparatorGroup = separatorGroup, Text = loc._(str.yAxisGrid)
                });

                // --- Scale

                separatorGroup = new SettingItemSeparatorGroup(loc._(str.priceScale), 40);


                // sigTextSize is the same list object as generalSettingsItemsList, so the grid
                // item stays first and the font and colour items follow it; they differ only by
                // their SeparatorGroup.
                var sigTextSize = generalSettingsItemsList;
                // The font item is left out when PriceScaleFont is null, so a later assignment of
                // this list finds no scaleFont entry and keeps the current font.
                if (PriceScaleFont != null)
                    sigTextSize.Add(new SettingItemFont(str.scaleFont, PriceScaleFont, 0) { Text = loc._(str.font), SeparatorGroup = separatorGroup });
                sigTextSize.Add(new SettingItemColor(str.scaleTextColor, ScaleTextColor, 1) { Text = loc._(str.text), SeparatorGroup = separatorGroup });
                sigTextSize.Add(new SettingItemColor(str.scaleAxisColor, ScaleAxisColor, 2) { Text = loc._(str.border), SeparatorGroup = separatorGroup });
                sigTextSize.Add(new SettingItemColor(str.scaleBackColor, ScaleBackColor, 3) { Text = loc._(str.background), SeparatorGroup = separatorGroup });

                return new List<SettingItem>
                {
                    new SettingItemGroup(str.yAxisGrid, sigTextSize, 0)
                };
            }

            set
            {
                var settingsHolder = new SettingsHolder(value);

                // Only entries found in the yAxisGrid group are applied; a missing key leaves that
                // property unchanged. group.Value must be a list of setting items or the cast
                // throws.
                if (settingsHolder.TryGetValue(str.yAxisGrid, out var group))
                {
                    var groupSettingsHolder = new SettingsHolder((IList<SettingItem>)group.Value);

                    // old settings

                    if (groupSettingsHolder.TryGetValue(str.gridLines, out var gridLinesItem))
                    {
                        // The type check skips a gridLines entry of another type, while the direct
                        // casts below throw InvalidCastException on a value of the wrong type.
                        if (gridLinesItem.Value is BusinessLayer.Utils.LineOptions gridOptions)
                        {
                            ScaleGridWidth = gridOptions.Width;
                            ScaleGridColor = gridOptions.Color;
                            ScaleGridStyle = gridOptions.LineStyle;
                            ScaleGridVisibility = gridOptions.Enabled;

                        }
                    }

                    if (groupSettingsHolder.TryGetValue(str.scaleUseCustomYMarking, out gridLinesItem))
                        UseCustomYMarkings = (bool)gridLinesItem.Value;

                    if (groupSettingsHolder.TryGetValue(str.scaleCustomYMarkingValue, out gridLinesItem))
                        CustomYMarkingValue = (double)gridLinesItem.Value;

                    if (groupSettingsHolder.TryGetValue(str.highlightGridSettings, out gridLinesItem))
                    {
                        var gridOptions = (BusinessLayer.Utils.LineOptions)gridLinesItem.Value;
                        GridPriceHLColor = gridOptions.Color;
                        GridPriceHighlightStyle = gridOptions.LineStyle;
                        GridPriceHLWidth = gridOptions.Width;
                    }

                    // new settings

                    if (groupSettingsHolder.TryGetValue(str.scaleFont, out group))
                        PriceScaleFont = (Font)group.Value;

                    if (groupSettingsHolder.TryGetValue(str.scaleTextColor, out group))
                        ScaleTextColor = (Color)group.Value;

                    if (groupSettingsHolder.TryGetValue(str.scaleAxisColor, out group))
                        ScaleAxisColor = (Color)group.Value;

                    if (groupSettingsHolder.TryGetValue(str.scaleBackColor, out group))
                        ScaleBackColor = (Color)group.Value;
                }
            }
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // The base handler always runs; the price scale colours are replaced only when layouts
            // are being reset, otherwise the colours set by the user stay as they are.
            if (!Utils.ResetLayouts)
                return;

            // Axis, grid and highlight colours all take MiddleBackColor; background and text take
            // the secondary theme colours.
            ScaleAxisColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
            ScaleBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            ScaleTextColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            ScaleGridColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
            GridPriceHLColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
        }
    }
}
