/*
 * Draws a grid docked under the chart that shows per-bar volume-analysis statistics. Each visible
 * field is a row and each on-screen bar is a cell, filled from the right edge leftward, with a
 * column of field names drawn to the right of the grid. A cell's shading strength depends on where
 * its value falls between the minimum and maximum of that field across the screen items. The
 * constructor must run ThemeChanged first so the theme fill colors exist, then SetColumnsData to
 * build the column dictionary, then Localize to give each column its header text. Right-clicking
 * over the grid or the name column opens a menu that toggles columns, and the Settings property
 * saves and restores highlight colors and column visibility.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;
using static TradingPlatform.PresentationLayer.Renderers.Chart.ChartRendererSettingNames;
using Utils = TradingPlatform.BusinessLayer.Utils.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartBarStatisticRenderer : VolumeAnalysisBaseRenderer, IChartDockableRenderer, ILifeless
{
    public const string RENDERER_NAME = "Time statistics";

    // Setting names of the highlight colours and the column list; each is its own name.
    private const string FillColorVolume = nameof(FillColorVolume);
    private const string FillColorTrades = nameof(FillColorTrades);
    private const string FillColorDelta = nameof(FillColorDelta);
    private const string Statistics = nameof(Statistics);

    /// <summary>
    /// Value font color.
    /// </summary>
    private readonly SolidBrush fontBrush = new(Color.Empty);

    /// <summary>
    /// Grid color.
    /// </summary>
    private readonly Pen gridPen = Utils.ProcessPen(Color.Empty, 1);

    /// <summary>
    /// Hover line color.
    /// </summary>
    private readonly Pen hoverLinePen = Utils.ProcessPen(Color.Empty, 1);

    /// <summary>
    /// Header value font color.
    /// </summary>
    private readonly SolidBrush headerFontBrush = new(Color.Empty);

    private readonly SolidBrush hoveredHeaderFontBrush = new(Color.Empty);
    private readonly Pen headerGridPen = Utils.ProcessPen(Color.Empty, 1);

    /// <summary>
    /// Header back color.
    /// </summary>
    private SolidBrush headerBackBrush = new(Color.Empty);

    private SolidBrush defaultCellBrush = new(Color.Empty);

    private NativeAlignment cellTextAligment = NativeAlignment.Center;
    private const string DEFAULT_TEXT = "...";

    /// <summary>
    /// Fill color for Volume-group fields. It is set from the theme with alpha 127, or restored
    /// from settings, and copied into each matching column's PositiveHighlightColor.
    /// </summary>
    private Color fillColorVolume;

    private Color fillColorTrades;

    /// <summary>
    /// Positive and negative delta colors are kept as a pair and applied to Delta-group fields
    /// together.
    /// </summary>
    private Color fillColorDeltaPositive;

    private Color fillColorDeltaNegative;

    private Font valueFont;
    /// <summary>
    /// One entry per field this renderer can show. Iteration order sets row order in both Draw and
    /// DrawSettingsButton, so those two stay aligned.
    /// </summary>
    private IDictionary<VolumeAnalysisField, ChartBarStatisticRendererColumnSettings> columnsSettings;

    private bool isAlive = true;
    /// <summary>
    /// Area the grid is drawn into, assigned through the Rectangle property.
    /// </summary>
    private Rectangle rectangle;
    /// <summary>
    /// Height of one line of DEFAULT_TEXT in valueFont, measured on each Draw. It stays 0 until the
    /// first draw, so GetHeight returns 0 before then.
    /// </summary>
    private float minLineHeight;

    private StringFormat valueStringFormat;

    /// <summary>
    /// Volume type used for the last Localize. Draw compares it with the symbol's current type to
    /// decide whether header texts need rebuilding.
    /// </summary>
    private SymbolVolumeType symbolVolumeType;

    /// <summary>
    /// Covers the grid plus the name column to its right. GetContextMenu uses it to decide whether
    /// a click belongs to this renderer.
    /// </summary>
    private Rectangle settingButtonRectangle;

    private Color FontColor
    {
        get => fontBrush.Color;
        set => fontBrush.Color = value;
    }

    private Color GridColor
    {
        get => gridPen.Color;
        set => gridPen.Color = value;
    }

    private Color HoverLineColor
    {
        get => hoverLinePen.Color;
        set => hoverLinePen.Color = value;
    }

    private Color HeaderFontColor
    {
        get => headerFontBrush.Color;
        set => headerFontBrush.Color = value;
    }

    private Color HoveredHeaderFontColor
    {
        get => hoveredHeaderFontBrush.Color;
        set => hoveredHeaderFontBrush.Color = value;
    }

    private Color HeaderGridColor
    {
        get => headerGridPen.Color;
        set => headerGridPen.Color = value;
    }

    private Color HeaderBackColor
    {
        get => headerBackBrush.Color;
        set => headerBackBrush.Color = value;
    }

    private Color DefaultCellColor
    {
        get => defaultCellBrush.Color;
        set => defaultCellBrush.Color = value;
    }
    public IDictionary<VolumeAnalysisField, ChartBarStatisticRendererColumnSettings> ColumnsSettings { get => columnsSettings; set => columnsSettings = value; }

    /// <summary>
    /// Counts enabled columns, which is the number of rows drawn.
    /// </summary>
    private int VisibleColumnsCount => ColumnsSettings.Count(x => x.Value.Visible);

    private NativeAlignment CellTextAligment
    {
        get => cellTextAligment;
        set
        {
            cellTextAligment = value;
            // The setter also rebuilds the StringFormat used for cell text, which is why the
            // constructor assigns the property rather than the field.
            valueStringFormat = TradingPlatform.BusinessLayer.Utils.Utils.GetStringFormatFromDataGridViewContentAlignment(cellTextAligment);
        }
    }

    public ChartBarStatisticRenderer(Chart chart) : base(chart)
    {
        // Starts hidden, so Draw returns early and GetHeight reports 0 until visibility is turned
        // on.
        Visible = false;

        // Must run before SetColumnsData, because that method reads the fill colors set here. On
        // this first call ColumnsSettings is still null, so ThemeChanged skips its own color
        // assignment.
        ThemeChanged();

        SetColumnsData();

        CellTextAligment = NativeAlignment.Center;

        // Needs ColumnsSettings to exist, because it iterates the columns to set their header
        // texts.
        Localize();
    }

    /// <summary>
    /// Builds one settings entry per allowed field, all hidden at first, then turns on the default
    /// rows. The default rows are named as the allowed fields name them (the total volume, the
    /// ask and bid volumes, the bar's delta and the cumulative delta); the average delta, which
    /// that list lacks, is added to it. ThemeChanged must have run first so the fill colors are set.
    /// </summary>
    private void SetColumnsData()
    {
        ColumnsSettings = new Dictionary<VolumeAnalysisField, ChartBarStatisticRendererColumnSettings>();

        var allAllowedFields = VolumeAnalysisUtils.VolumeAnalysisResultItemFieldTypes(true, true, false, true);
        // Union removes duplicates, so AvgDelta gets exactly one entry even if the allowed list
        // already has it.
        foreach (var field in allAllowedFields.Union(new[] { VolumeAnalysisField.AvgDelta }))
        {
            ColumnsSettings[field] = new ChartBarStatisticRendererColumnSettings { Visible = false };
        }

        // These indexers throw KeyNotFoundException if the allowed-field list ever stops including
        // one of these fields.
        ColumnsSettings[VolumeAnalysisField.TotalTrades].Visible = true;
        ColumnsSettings[VolumeAnalysisField.TotalVolume].Visible = true;
        ColumnsSettings[VolumeAnalysisField.AskVolume].Visible = true;
        ColumnsSettings[VolumeAnalysisField.BidVolume].Visible = true;

        ColumnsSettings[VolumeAnalysisField.DeltaCandle].Visible = true;
        ColumnsSettings[VolumeAnalysisField.DeltaCandle].UseNegativeHightLight = true;

        ColumnsSettings[VolumeAnalysisField.CumulativeDelta].Visible = true;
        ColumnsSettings[VolumeAnalysisField.CumulativeDelta].UseNegativeHightLight = true;

        // MaxDelta, MinDelta and AvgDelta stay hidden by default, but still get signed
        // highlighting for when a user enables them.
        ColumnsSettings[VolumeAnalysisField.MaxDelta].UseNegativeHightLight = true;
        ColumnsSettings[VolumeAnalysisField.MinDelta].UseNegativeHightLight = true;
        ColumnsSettings[VolumeAnalysisField.AvgDelta].UseNegativeHightLight = true;

        // The Delta group receives both colors, so negative values can use a separate tint.
        SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Volume, fillColorVolume);
        SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Trade, fillColorTrades);
        SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Delta, fillColorDeltaPositive, fillColorDeltaNegative);
    }

    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        // Nothing can be drawn without a main series and a symbol. While hidden, the settings
        // button is skipped too.
        if (!Visible || chart.MainCashItemSeries == null || chart.Model.Symbol == null)
        {
            return;
        }

        // Header names depend on the symbol's volume type, so a symbol change triggers a rebuild
        // before drawing.
        if (symbolVolumeType != chart.Model.Symbol.VolumeType)
        {
            Localize();
        }

        var series = chart.MainCashItemSeries;
        // drawParams is read after the drawing loop for the name-column width, so callers must
        // pass this type.
        var drawParams = (ChartRendererDrawingAdvancedParams)advParams;

        var measuredStr = gr.MeasureString(DEFAULT_TEXT, valueFont);
        // Measures the row height needed for one line of text. GetHeight uses it to size the
        // docked area.
        minLineHeight = measuredStr.Height;

        var rect = Rectangle;
        if (chart.Model.Aggregation is HistoryAggregationVolume)
        {
            // Volume-based aggregation is not supported. A warning is shown and the method returns
            // before clipping, so neither grid nor name column appears.
            gr.DrawString(loc._("mode_not_supported_short", null, NativeTextFormat.Capitalize), valueFont, new SolidBrush(ThemeManager.Instance.CurrentTheme.WarningColor), Rectangle, valueStringFormat);

            return;
        }

        var screenItems = series.ChartScreenData;

        // Keeps cells of partially visible bars inside the grid. The finally block resets the clip
        // even if drawing throws.
        gr.SetClip(rect);

        float lineHeight = 0;
        var xCursorLeftBarLineIndex = -1;
        var linesCount = VisibleColumnsCount;
        if (linesCount != 0)
        {
            // Rows share the height equally. For example, a 90 px area with 6 visible columns
            // gives 15 px per row. With no visible columns lineHeight stays 0 and no cells are
            // drawn.
            lineHeight = (float)rect.Height / linesCount;
        }
        try
        {
            var barWidth = (float)window.XScale;
            // The cell for the last screen item sits at the right edge, and each earlier item
            // moves one bar width to the left.
            var barRightXOffset = rect.Right - barWidth;

            // Built once per frame so every cell of a field is shaded against the same range.
            var minMaxes = GetMinMaxData(screenItems);

            // True for non-time aggregations and for time aggregations shorter than a day. In
            // those cases only bars whose start or end date is in the sessions container get
            // cells.
            var isHideLastTimeFrame = chart.Model?.Aggregation is not HistoryAggregationTime barTimeAggregation || barTimeAggregation.Period.BasePeriod < BasePeriod.Day;

            for (var i = screenItems.Count - 1; i >= 0; i--)
            {
                var volumeAnalysis = screenItems[i].volumeAnalysisData;

                RectangleF rectF = new(x: barRightXOffset, 0, width: barWidth, height: lineHeight);

                int columnIndex = 0;

                var isLastTimeFrame = chart.Model.SessionsContainer.ContainsDate(screenItems[i].Time) ||
                                      chart.Model.SessionsContainer.ContainsDate(screenItems[i].TimeRight);

                // For daily or longer time aggregation every bar is allowed. Otherwise, only bars
                // that pass the session date check are allowed.
                bool isAllowedItem = !isHideLastTimeFrame || isLastTimeFrame;

                if (isAllowedItem)
                {
                    foreach (var p in ColumnsSettings)
                    {
                        // Hidden columns take no row and do not advance columnIndex, so visible
                        // rows stay packed from the top.
                        if (!ColumnsSettings[p.Key].Visible)
                        {
                            continue;
                        }

                        rectF.Y = rect.Top + columnIndex * lineHeight;

                        // Only the cursor's Y is tested, so every drawn bar reports the same row
                        // index. That index drives both the hover lines and the highlighted
                        // header.
                        if (rectF.Top <= chart.CursorPosition.Y && rectF.Bottom >= chart.CursorPosition.Y)
                        {
                            xCursorLeftBarLineIndex = columnIndex;
                        }

                        columnIndex++;

                        // Bars without volume-analysis data still get grid lines below, just no
                        // fill or text.
                        if (volumeAnalysis != null)
                        {
                            gr.FillRectangle(defaultCellBrush, rectF.X, rectF.Y, rectF.Width, rectF.Height);

                            // Returns a semi-transparent brush whose alpha depends on the value's
                            // place in its field's range, or null when no range exists.
                            var (fillAnchorBrush, textRes) = GetStyleData(volumeAnalysis, screenItems[i].HistoryItem, p.Key, gr, rectF.Width, minMaxes);

                            if (fillAnchorBrush != null)
                            {
                                gr.FillRectangle(fillAnchorBrush, rectF.X, rectF.Y, rectF.Width, rectF.Height);
                            }

                            // Text appears only when bars are wider than 25 px, and grid lines
                            // only when wider than 4 px. Very narrow bars show fill alone.
                            if (window.XScale > 25)
                            {
                                gr.DrawString(textRes, valueFont, fontBrush, rectF, valueStringFormat);
                            }
                        }

                        if (window.XScale > 4)
                        {
                            gr.DrawRectangle(gridPen, rectF.X, rectF.Y, rectF.Width, rectF.Height);
                        }
                    }
                }

                // Moves left on every iteration, including skipped bars, so each cell stays under
                // its own bar.
                barRightXOffset = barRightXOffset - barWidth;
            }

            if (xCursorLeftBarLineIndex != -1)
            {
                var bracketTop = rect.Top + xCursorLeftBarLineIndex * lineHeight;
                var bracketBottom = bracketTop + lineHeight;
                if (bracketBottom >= rect.Bottom)
                {
                    // Keeps the lower hover line inside the area, where the last row's bottom edge
                    // would fall on rect.Bottom.
                    bracketBottom = rect.Bottom - 1;
                }

                gr.DrawLine(hoverLinePen, rect.X, bracketTop, rect.Right, bracketTop);
                gr.DrawLine(hoverLinePen, rect.X, bracketBottom, rect.Right, bracketBottom);
            }

        }
        catch (Exception ex)
        {
            // Drawing errors are logged rather than thrown, so the name column below is still
            // drawn.
            Core.Instance.Loggers.Log(ex);
        }
        finally
        {
            gr.ResetClip();
        }

        var settingsButtonSize = drawParams.LayoutInfo.PreferredWidthScales;
        // Extends the grid area by the name-column width, so right-clicks on field names also open
        // the column menu.
        settingButtonRectangle = new Rectangle(rect.Left, rect.Top, rect.Width + settingsButtonSize, rect.Height);
        // rect.Right places the name column just right of the grid. lineHeight and the hover index
        // keep its rows aligned and highlighted.
        DrawSettingsButton(gr, rect.Right, rect.Top, rect.Bottom, settingsButtonSize, lineHeight, xCursorLeftBarLineIndex);
    }

    /// <summary>
    /// Scans every screen item that has volume-analysis data and records, for every configured
    /// field (visible or not), the smallest and largest total value. Items without data are
    /// skipped. A field gets no entry when no item has data.
    /// </summary>
    private Dictionary<VolumeAnalysisField, MinMax> GetMinMaxData(ChartCashItemSeriesCacheScreenDataStorage screenItems)
    {
        var res = new Dictionary<VolumeAnalysisField, MinMax>();

        for (int i = 0; i < screenItems.Count; i++)
        {
            if (screenItems[i].volumeAnalysisData == null)
            {
                continue;
            }

            var value = 0.0;

            foreach (var p in ColumnsSettings.Keys)
            {
                // The first value seen sets both Min and Max, and later values widen the range.
                value = screenItems[i].volumeAnalysisData.Total.GetValue(p);

                if (!res.ContainsKey(p))
                {
                    res[p] = new MinMax();
                    res[p].Min = value;
                    res[p].Max = value;
                }
                else
                {
                    res[p].Min = Math.Min(res[p].Min, value);
                    res[p].Max = Math.Max(res[p].Max, value);
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Tells the base class that this renderer persists its own settings through the Settings
    /// property.
    /// </summary>
    public override bool StoreSettingsManually => true;

    /// <summary>
    /// Gets the renderer context menu.
    /// </summary>
    /// <param name="e">The <see cref="NativeMouseEventArgs"/> instance containing the event data.</param>
    /// <param name="chart">current chart</param>
    /// <returns>NativeControl.</returns>
    public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
    {
        // Only a non-left click over the grid or name column while visible gets the column menu.
        // Every other case falls back to the base menu.
        if (e.Button == NativeMouseButtons.Left)
        {
            return base.GetContextMenu(e, chart);
        }

        if (!Visible)
        {
            return base.GetContextMenu(e, chart);
        }

        if (!settingButtonRectangle.Contains(e.Location))
        {
            return base.GetContextMenu(e, chart);
        }

        var menu = new NativeContextMenu();

        foreach (var col in ColumnsSettings)
        {
            // One toggle command per column, hidden ones included, so a user can turn any column
            // back on.
            menu.Items.Add(new SetBarStatisticsColumnVisibilityChartCommand(this, col.Key).ToNativeMenuItem(this.chart.CommandProcessor));
        }

        return menu;
    }

    private string GetFormattedValue(object value, VolumeAnalysisField volumeAnalysisField, Graphics g, float width)
    {
        // Formats the value with the symbol's rules. If the result is wider than the cell it is
        // replaced by DEFAULT_TEXT, so cells never overflow.
        var str = VolumeAnalysisUtils.GetValueString((double)value, volumeAnalysisField, chart.Model.Symbol, chart.FormattedValueProvider);

        var strLen = g.MeasureString(str, valueFont).Width;
        if (strLen <= width)
        {
            return str;
        }

        return DEFAULT_TEXT;
    }

    private (SolidBrush, string) GetStyleData(VolumeAnalysisData vad, IHistoryItem historyItem, VolumeAnalysisField volumeAnalysisField, Graphics g, float width,
                                              Dictionary<VolumeAnalysisField, MinMax> minMaxes)
    {
        SolidBrush brush = null;
        // BarDelta is read from the bar's own Delta price instead of the volume-analysis totals.
        // Every other field comes from the totals.
        double value = volumeAnalysisField == VolumeAnalysisField.BarDelta ? historyItem[PriceType.Delta] : vad.Total.GetValue(volumeAnalysisField);
        var text = GetFormattedValue(value, volumeAnalysisField, g, width);
        if (minMaxes.ContainsKey(volumeAnalysisField))
        {
            double min = minMaxes[volumeAnalysisField].Min;
            double max = minMaxes[volumeAnalysisField].Max;
            // When every bar has the same value the range is zero, the division below is not
            // possible, and the cell gets no highlight.
            if (max != min)
            {
                var color = Color.Empty;

                // Columns without signed highlighting shade every value with the positive color
                // across the full min–max range. A value of 0 in a signed column matches neither
                // branch below, so its color stays Empty with alpha 0.
                if (!ColumnsSettings[volumeAnalysisField].UseNegativeHightLight)
                {
                    color = ColumnsSettings[volumeAnalysisField].PositiveHighlightColor;
                }
                else if (value > 0)
                {
                    //don't need min for positive cells
                    min = 0;
                    color = ColumnsSettings[volumeAnalysisField].PositiveHighlightColor;
                }
                else if (value < 0)
                {
                    //don't need max for negavive cells
                    max = 0;
                    color = ColumnsSettings[volumeAnalysisField].NegativeHighlightColor;
                }

                if (max != min)
                {
                    // Positive values fade in from min toward max, and negative values grow
                    // stronger toward min. Example: color alpha 127, positive column with min 10
                    // and max 110, value 35 gives 127×0.25 = 31.75, rounded to 32. Signed column
                    // with min −40 (max set to 0), value −30 gives 127×(1−0.25) = 95.
                    var alpha = value >= 0 ? (int)Math.Round((color.A * ((value - min) / (max - min))), 0) : (int)Math.Round((color.A * (1 - ((value - min) / (max - min)))), 0);
                    // Clamped because Color.FromArgb throws for alpha outside 0–255. That can
                    // happen when the value falls outside the collected range.
                    if (alpha > 255)
                    {
                        alpha = 255;
                    }
                    else if (alpha < 0)
                    {
                        alpha = 0;
                    }
                    brush = new SolidBrush(Color.FromArgb(alpha, color));
                }
            }

        }

        return (brush, text);
    }

    /// <summary>
    /// Assigns color1 as the positive highlight and color2 as the negative highlight to every
    /// column whose field belongs to the group. Omitting color2 sets the negative color to
    /// Color.Empty. The method does nothing before the column dictionary exists.
    /// </summary>
    private void SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup group, Color color1, Color color2 = default)
    {
        if (ColumnsSettings == null)
        {
            return;
        }
        foreach (var p in ColumnsSettings)
        {
            var vafGroup = VolumeAnalysisUtils.GetGroup(p.Key);
            if (group == vafGroup)
            {
                p.Value.PositiveHighlightColor = color1;
                p.Value.NegativeHighlightColor = color2;
            }
        }
    }

    public override void ThemeChanged(bool applyToTable = true)
    {
        base.ThemeChanged(applyToTable);

        // Highlight colors take the theme colors at alpha 127. GetStyleData then scales that alpha
        // down, so even the strongest cell stays half transparent.
        fillColorVolume = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.AccentColor);

        fillColorTrades = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.WarningColor);

        fillColorDeltaPositive = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.SuccessColor);

        fillColorDeltaNegative = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.DangerColor);

        GridColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
        FontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        HeaderFontColor = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
        HeaderGridColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
        HoveredHeaderFontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        HoverLineColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
        DefaultCellColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;

        valueFont = Resources.Fonts.TableDefault;
        HeaderGridColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
        HeaderBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

        // Re-applying the theme resets column highlight colors to the theme values, replacing any
        // colors restored from settings.
        if (ColumnsSettings != null)
        {
            SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Volume, fillColorVolume);
            SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Trade, fillColorTrades);
            SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Delta, fillColorDeltaPositive, fillColorDeltaNegative);
        }
    }

    /// <summary>
    /// Draws the field-name column to the right of the grid. yCursorLeft is used as the row height
    /// and lineIndex is the hovered row, or −1 for none. Rows follow the same dictionary order and
    /// visibility filter as Draw, so names line up with their rows.
    /// </summary>
    private void DrawSettingsButton(Graphics gr, float xCursorLeft, float yCursorTop, float yCursorBottom, float width, float yCursorLeft, int lineIndex)
    {
        try
        {
            // The clip is one pixel wider than the column, and the text box starts 4 px right of
            // the grid edge.
            gr.SetClip(new RectangleF(xCursorLeft, yCursorTop, width + 1, yCursorBottom - yCursorTop));

            var linesCount = 0;
            RectangleF rect = new(x: xCursorLeft + 4, y: 0, width, yCursorLeft);

            foreach (var p in ColumnsSettings)
            {
                rect.Y = yCursorTop + linesCount * yCursorLeft;

                if (!ColumnsSettings[p.Key].Visible)
                {
                    continue;
                }

                gr.FillRectangle(headerBackBrush, rect.X, rect.Y, rect.Width, rect.Height);

                // The hovered row's name uses the brighter hovered brush. Others use the header
                // brush.
                if (lineIndex != linesCount)
                {
                    gr.DrawString(p.Value.Text, valueFont, headerFontBrush, rect, Utils.StringFormatNearCenter);
                }
                else
                {
                    gr.DrawString(p.Value.Text, valueFont, hoveredHeaderFontBrush, rect, Utils.StringFormatNearCenter);
                }

                linesCount++;
            }

        }
        finally
        {
            gr.ResetClip();
        }
    }

    /// <summary>
    /// Rebuilds every column's header text for the symbol's current volume type, or Unknown when
    /// there is no symbol. The type is recorded so Draw can detect a change.
    /// </summary>
    public override void Localize()
    {
        var currSymbolVolumeType = SymbolVolumeType.Unknown;

        if (chart.Model.Symbol != null)
        {
            currSymbolVolumeType = chart.Model.Symbol.VolumeType;
        }

        foreach (var p in ColumnsSettings)
        {
            p.Value.Text = VolumeAnalysisUtils.GetLocalized(p.Key, currSymbolVolumeType);
        }

        symbolVolumeType = currSymbolVolumeType;

        base.Localize();
    }
    internal override string GetTooltip(ChartMouseNativeEventArgs e)
    {
        return base.GetTooltip(e);
    }

    private int GetHeight()
    {
        // Height the dock gives this renderer, for example 6 visible columns × 15 px = 90 px. It
        // is 0 while hidden.
        return Visible ? (int)(VisibleColumnsCount * minLineHeight) : 0;
    }

    public override void Dispose()
    {
        // Marks the renderer dead and drops the chart reference before base cleanup. Any later
        // Draw call would then fail on the null chart.
        IsAlive = false;
        chart = null;
        base.Dispose();
    }

    /// <summary>
    /// Width needed for the name column: the widest visible header text plus 5 px, rounded up. It
    /// is 0 when no column is visible.
    /// </summary>
    public int GetPreferredHederWidth(Graphics gr)
    {
        int maxWidth = 0;
        foreach (var p in ColumnsSettings)
        {
            if (p.Value.Visible)
            {
                maxWidth = Math.Max(maxWidth, (int)Math.Ceiling(gr.MeasureString(p.Value.Text, valueFont).Width + 5));
            }
        }
        return maxWidth;
    }

    internal bool IsVisible(VolumeAnalysisField col)
    {
        // Throws KeyNotFoundException for a field that has no column entry. SetVisibility does the
        // same.
        return ColumnsSettings[col].Visible;
    }

    internal void SetVisibility(VolumeAnalysisField col, bool isVisible)
    {
        ColumnsSettings[col].Visible = isVisible;
    }

    public override IList<SettingItem> Settings
    {
        get
        {
            IList<SettingItem> settings = base.Settings;

            if (settings.GetItemByName(nameof(Visible)) is SettingItemBooleanSwitcher itemBooleanSwitcher)
            {
                // Relabels the base visibility switch for this renderer.
                itemBooleanSwitcher.Text = string.Format("Inner {0}", loc._("Statistics", null, NativeTextFormat.Capitalize));
            }

            var group = new SettingItemSeparatorGroup(string.Empty, 10);
            settings.Add(new SettingItemColor(FillColorVolume, fillColorVolume)
            {
                Text = String.Format(loc._("Highlight {0}", null, NativeTextFormat.Capitalize), VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.TotalVolume, SymbolVolumeType)),
                ColorText = loc._("Highlight Saturation", null, NativeTextFormat.Capitalize),
                SeparatorGroup = group
            });
            settings.Add(new SettingItemColor(FillColorTrades, fillColorTrades)
            {
                Text = String.Format(loc._("Highlight {0}", null, NativeTextFormat.Capitalize), VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.TotalTrades, SymbolVolumeType)),
                ColorText = loc._("Highlight Saturation", null, NativeTextFormat.Capitalize),
                SeparatorGroup = group
            });
            // Delta colors are stored as one pair item, so the setter restores both together.
            settings.Add(new SettingItemPairColor(FillColorDelta, new PairColor(fillColorDeltaPositive, fillColorDeltaNegative, "Positive", "Negative"))
            {
                Text = loc._("Highlight Delta", null, NativeTextFormat.Capitalize),
                SeparatorGroup = group
            });

            var group2 = new SettingItemSeparatorGroup(string.Empty, 20);
            // Each column becomes a boolean item named by its field's enum name. The setter
            // matches the same name when reading values back.
            var columnsSettings = ColumnsSettings.Select(CreateColumnSetting).ToList();
            settings.Add(new SettingItemBooleanLocalized(Statistics, columnsSettings) { SeparatorGroup = group2 });

            return settings;
        }
        set
        {
            // Each item below is applied only if it is present with the expected type. Missing
            // items keep their current values.
            base.Settings = value;

            if (value.GetItemByName(FillColorVolume) is SettingItemColor volumeItem)
            {
                fillColorVolume = volumeItem.Value;
                SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Volume, fillColorVolume);
            }


            if (value.GetItemByName(FillColorTrades) is SettingItemColor tradesItem)
            {
                fillColorTrades = tradesItem.Value;
                SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Trade, fillColorTrades);
            }

            if (value.GetItemByName(FillColorDelta) is SettingItemPairColor deltaColor)
            {
                // Color1 is treated as positive and Color2 as negative, the same order the getter
                // uses when building the pair.
                var pairColor = (PairColor)deltaColor.Value;
                fillColorDeltaPositive = pairColor.Color1;
                fillColorDeltaNegative = pairColor.Color2;
                SetHighlightColorByFieldGroup(VolumeAnalysisResultItemFieldTypeGroup.Delta, fillColorDeltaPositive, fillColorDeltaNegative);
            }


            if (value.GetItemByName(Statistics) is SettingItemBooleanLocalized blColumns)
            {
                if (blColumns.Value is List<SettingItem> columnsSettings)

                {
                    // Columns absent from the saved list keep their current visibility.
                    foreach (var p in ColumnsSettings)
                    {
                        if (columnsSettings.GetItemByName(p.Key.ToString()) is SettingItemBoolean bi)
                        {
                            p.Value.Visible = (bool)bi.Value;
                        }
                    }
                }
            }

        }
    }

    internal override void ApplyVisibilityShowVolumeProfile(bool newIsVisible)
    {
        // Visibility changes go through the chart's command processor rather than being set here
        // directly.
        chart.CommandProcessor.ExecuteCommand(new SetTimeStatisticsVisibilityChartCommand(chart, newIsVisible));
    }

    /// <summary>
    /// Builds the toggle item for one column. The item name is the field's enum name, and the text
    /// is the localized name for the current volume type.
    /// </summary>
    private SettingItem CreateColumnSetting(KeyValuePair<VolumeAnalysisField, ChartBarStatisticRendererColumnSettings> p)
    {
        return new SettingItemBoolean(p.Key.ToString(), p.Value.Visible)
        {
            Text = VolumeAnalysisUtils.GetLocalized(p.Key, SymbolVolumeType)
        };
    }

    #region IChartDockableRenderer

    #region Implementation of IChartDockableRenderer
    /// <summary>
    /// Always docks at the bottom, and the setter ignores assigned values.
    /// </summary>
    public DockStyle Docking { get => DockStyle.Bottom; set { } }
    /// <summary>
    /// Only the height matters to the dock. Width is reported as 0, and assignments are ignored.
    /// </summary>
    public Size Size { get => new(0, GetHeight()); set { } }
    public Rectangle Rectangle { get => rectangle; set => rectangle = value; }
    public bool IsAlive { get => isAlive; private set => isAlive = value; }
    #endregion

    #endregion
}
