/*
 * Draws a statistics table docked below a TPO chart, with one row per visible statistic and one
 * cell per profile on screen, and a header strip to the right that names each row. Draw keeps the
 * profiles that overlap the visible time span, and GetMinMax then finds each statistic's range
 * across those profiles. For every cell, GetFormattedValue reads the number through GetValue and
 * turns it into text through GetColumnText, plus a translucent brush whose alpha scales with the
 * value's place in that range. ThemeChanged and the Settings setter store highlight colors in
 * fields and push them into ColumnsSettings through UpdateColorsByGroup. Draw and DrawHeader walk
 * ColumnsSettings in the same order, so body rows and header labels line up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;


namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public class TPOChartStatisticRenderer : VolumeAnalysisBaseRenderer, IChartDockableRenderer, ILifeless
    {
	    private const string Ellipsis = "...";

	    /// <summary>
	    /// Brushes and pens are created once and recolored through the Color properties below, so a
	    /// theme or settings change only swaps colors on existing GDI objects.
	    /// </summary>
	    private readonly SolidBrush FontBrush = new SolidBrush(Color.Empty);
	    private readonly Pen GridPen = Utils.ProcessPen(Color.Empty, 1, LineStyle.Solid);
	    private readonly Pen linePen = Utils.ProcessPen(Color.Empty, 1, LineStyle.Solid);

	    private readonly SolidBrush HeaderFontBrush = new SolidBrush(Color.Empty);
	    private readonly SolidBrush HeaderFontHoverBrush = new SolidBrush(Color.Empty);
	    private readonly Pen HeaderGridBrush = Utils.ProcessPen(Color.Empty, 1, LineStyle.Solid);
	    private readonly SolidBrush HeaderBackBrush = new SolidBrush(Color.Empty);
	    private readonly SolidBrush CellBackBrush = new SolidBrush(Color.Empty);

	    /// <summary>
	    /// Highlight colors per column group; UpdateColorsByGroup copies them into the matching
	    /// ColumnsSettings entries, which GetFormattedValue actually reads.
	    /// </summary>
	    private Color ProfileColor;
	    private Color VolumeColor;
	    private Color TradesColor;
	    private Color PositiveDeltaColor;
	    private Color NegativeDeltaColor;

	    private Font font;

	    public const string RENDERER_NAME = "Profiles statistics";
	    public override bool StoreSettingsManually => true;

	    private Color FontColor
	    {
		    get => FontBrush.Color;
		    set => FontBrush.Color = value;
	    }

	    private Color GridColor
	    {
		    get => GridPen.Color;
		    set => GridPen.Color = value;
	    }

	    private Color HoverLineColor
	    {
		    get => linePen.Color;
		    set => linePen.Color = value;
	    }

	    private Color HeaderFontColor
	    {
		    get => HeaderFontBrush.Color;
		    set => HeaderFontBrush.Color = value;
	    }

	    private Color HoveredHeaderFontColor
	    {
		    get => HeaderFontHoverBrush.Color;
		    set => HeaderFontHoverBrush.Color = value;
	    }

	    private Color HeaderGridColor
	    {
		    get => HeaderGridBrush.Color;
		    set => HeaderGridBrush.Color = value;
	    }

	    private Color HeaderBackColor
	    {
		    get => HeaderBackBrush.Color;
		    set => HeaderBackBrush.Color = value;
	    }

	    private Color DefaultCellColor
	    {
		    get => CellBackBrush.Color;
		    set => CellBackBrush.Color = value;
	    }

	    /// <summary>
	    /// Keyed by statistic type; each entry holds the column's visibility, header text and
	    /// highlight colors, and its enumeration order sets the row order in both Draw and
	    /// DrawHeader.
	    /// </summary>
	    public IDictionary<TPOChartStatisticRendererItemType, ChartBarStatisticRendererColumnSettings> ColumnsSettings { get; set; }

	    private NativeAlignment cellTextAligment = NativeAlignment.Far;
	    /// <summary>
	    /// The setter also rebuilds stringFormat, which the field initializer alone leaves unset,
	    /// so the constructor assigns through this property before any Draw.
	    /// </summary>
	    private NativeAlignment CellTextAligment
	    {
		    get => this.cellTextAligment;
		    set
		    {
			    cellTextAligment = value;
			    this.stringFormat = Utils.GetStringFormatFromDataGridViewContentAlignment(cellTextAligment);
		    }
	    }

	    /// <summary>
	    /// Recounted on each call, so it always reflects the current Visible flags.
	    /// </summary>
	    private int VisibleColumnsCount => ColumnsSettings.Count(x => x.Value.Visible);

	    /// <summary>
	    /// Table body plus the header strip, saved by Draw and used by GetContextMenu for hit
	    /// testing; it is separate from rendererRectangle, which is the area Draw paints into.
	    /// </summary>
	    private Rectangle rectangle;
	    /// <summary>
	    /// Height of the "..." string in the current font, measured in each Draw; GetHeight
	    /// multiplies it by the visible row count, so before the first Draw the reported height is
	    /// 0.
	    /// </summary>
	    private float charHight;
	    private StringFormat stringFormat;
	    /// <summary>
	    /// Volume type the header texts were last localized for; Draw compares it with the symbol's
	    /// to decide whether to run Localize again.
	    /// </summary>
	    private SymbolVolumeType volumeType;
	    private Rectangle rendererRectangle;

	    bool _isAlive = true;
        /// <summary>
        /// TPOChartStatisticRenderer
        /// </summary>
        public TPOChartStatisticRenderer(Chart chart)
            : base(chart)
        {
	        // ThemeChanged must run first so the highlight color fields are set. Its own
	        // UpdateColorsByGroup calls do nothing yet because ColumnsSettings is still null;
	        // SetDefaults then creates the dictionary and applies those colors.
	        ThemeChanged(true);

            this.SetDefaults();

	        CellTextAligment = NativeAlignment.Far;
	        this.Localize();
        }

        /// <summary>
        /// Replaces ColumnsSettings with a fresh entry for each of the 21 statistic types, all
        /// hidden at first. Only TPO, VAH, VAL, POC and R.F. are then shown, and Delta alone gets
        /// negative highlighting.
        /// </summary>
        private void SetDefaults()
        {
	        ColumnsSettings = new Dictionary<TPOChartStatisticRendererItemType, ChartBarStatisticRendererColumnSettings>();

	        TPOChartStatisticRendererItemType[] modes = {
		        TPOChartStatisticRendererItemType.TPO,
		        TPOChartStatisticRendererItemType.VAH,
		        TPOChartStatisticRendererItemType.VAL,
		        TPOChartStatisticRendererItemType.POC,
		        TPOChartStatisticRendererItemType.MidPoint,
		        TPOChartStatisticRendererItemType.RF,
		        TPOChartStatisticRendererItemType.Volume,
		        TPOChartStatisticRendererItemType.Delta,
		        TPOChartStatisticRendererItemType.Trades,
		        TPOChartStatisticRendererItemType.TPOUp,
		        TPOChartStatisticRendererItemType.TPODown,
		        TPOChartStatisticRendererItemType.POCCount,
		        TPOChartStatisticRendererItemType.VAVolume,
		        TPOChartStatisticRendererItemType.ProfileRange,
		        TPOChartStatisticRendererItemType.ProfileRangeTicks,
		        TPOChartStatisticRendererItemType.VARange,
		        TPOChartStatisticRendererItemType.VARangeTicks,
		        TPOChartStatisticRendererItemType.IBHigh,
		        TPOChartStatisticRendererItemType.IBLow,
		        TPOChartStatisticRendererItemType.IBRange,
		        TPOChartStatisticRendererItemType.IBRangeTicks,
            };

	        foreach (var key in modes)
	        {
		        this.ColumnsSettings[key] = new ChartBarStatisticRendererColumnSettings
		        {
			        Visible = false
		        };
	        }

	        this.ColumnsSettings[TPOChartStatisticRendererItemType.TPO].Visible = true;
            this.ColumnsSettings[TPOChartStatisticRendererItemType.VAH].Visible = true;
            this.ColumnsSettings[TPOChartStatisticRendererItemType.VAL].Visible = true;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.POC].Visible = true;
            this.ColumnsSettings[TPOChartStatisticRendererItemType.MidPoint].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.RF].Visible = true;

	        this.ColumnsSettings[TPOChartStatisticRendererItemType.Volume].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.Delta].Visible = false;
	        // With this flag on, GetFormattedValue tints positive and non-positive deltas
	        // separately, each scaled from zero.
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.Delta].UseNegativeHightLight = true;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.Trades].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.TPOUp].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.TPODown].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.POCCount].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.VAVolume].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.ProfileRange].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.ProfileRangeTicks].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.VARange].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.VARangeTicks].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.IBHigh].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.IBLow].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.IBRange].Visible = false;
	        this.ColumnsSettings[TPOChartStatisticRendererItemType.IBRangeTicks].Visible = false;

	        // Uses the colors ThemeChanged has already set; the Delta group is the only one given
	        // a second, negative color.
	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.General, this.ProfileColor);
	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Volume, this.VolumeColor);
	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Trades, this.TradesColor);
	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Delta, this.PositiveDeltaColor, this.NegativeDeltaColor);
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
	        if (!Visible)
		        return;

            var mainCashSeries = chart.MainCashItemSeries;
            if (mainCashSeries == null)
                return;

            if (chart.Model.Symbol == null)
                return;

	        // A symbol whose volume type has changed gets its header texts redone; Localize also
	        // stores the new type, so this runs once per change.
	        if (volumeType != chart.Model.Symbol.VolumeType)
		        Localize();

            // A direct cast; its LayoutInfo supplies the width of the header strip drawn after the
            // table.
            var drawingAdvParams = (ChartRendererDrawingAdvancedParams)advParams;

            var cashItem = (TPOChartCasheItem)mainCashSeries.CashItem;

            // Only the height is kept: it sets the row height GetHeight reports to the docking
            // layout.
            var charSize = gr.MeasureString(Ellipsis, font);
            charHight = charSize.Height;

            // Copies the docking Rectangle, which is the area the table body may paint in.
            Rectangle bounds = new Rectangle(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height);

            ChartCashItemSeriesCacheScreenDataStorage screenData = mainCashSeries.ChartScreenData;
            // The first and last visible screen bars bound the time span; a profile is drawn only
            // if it overlaps this span.
            long firstTime = screenData.First().Time;
            long lastTime  = screenData.Last().Time;

            gr.SetClip(bounds);

            float columnHight = 0;
            int selectedRow = -1;

            // The available height is split evenly among visible rows. With no visible columns the
            // row height stays 0 and every cell has zero height.
            int columnsCount = VisibleColumnsCount;
            if (columnsCount != 0)
	            columnHight = bounds.Height / (float)columnsCount;

            try
            {
	            var xScale = window.XScale;

	            // Computed once per frame with the same overlap filter as the loop below, so the
	            // tints compare only profiles that are on screen.
	            Dictionary<TPOChartStatisticRendererItemType, MinMax> minMaxes = this.GetMinMax(cashItem, firstTime, lastTime);

	            for (int i = 0; i < cashItem.Profiles.Count; i++)
	            {
		            var tpoItem = cashItem.Profiles[i];

		            if (tpoItem.RightTime.Ticks < firstTime)
			            continue;
		            if (tpoItem.LeftTime.Ticks > lastTime)
			            continue;
		            // A profile without inner profile data gets no column at all, which leaves a
		            // gap in the table.
		            if (tpoItem.Profiles.Count == 0)
			            continue;

		            // Profile edges become pixel columns; the cell width is the profile's
		            // on-screen width, so narrow profiles get narrow cells.
		            PointConverterSettings pointConverterSettings = new PointConverterSettings(true);
		            int leftX  = (int)Math.Round(window.PointsConverter.GetScreenX(tpoItem.LeftTime.Ticks, pointConverterSettings));
		            int rightX = (int)Math.Round(window.PointsConverter.GetScreenX(tpoItem.RightTime.Ticks, pointConverterSettings));

		            var drawRect = new RectangleF(leftX, 0, rightX - leftX, columnHight);

		            int curRow = 0;
		            foreach (var setting in ColumnsSettings)
		            {
			            // Hidden columns take no row, so curRow counts only visible rows and
			            // matches the header's counting.
			            if (!ColumnsSettings[setting.Key].Visible)
				            continue;

			            drawRect.Y = bounds.Top + curRow * columnHight;

			            // The test ignores X, so the row under the cursor is marked across the
			            // whole table. Both edges are inclusive, so a cursor on a shared border
			            // selects the lower row, which is checked later.
			            if (drawRect.Top <= chart.CursorPosition.Y && drawRect.Bottom >= chart.CursorPosition.Y)
				            selectedRow = curRow;

			            curRow++;

						// Cell layers go in order: the theme background, then the value tint, then
						// the text and the grid.
						gr.FillRectangle(CellBackBrush, drawRect.X, drawRect.Y, drawRect.Width, drawRect.Height);

						var value = this.GetFormattedValue(tpoItem, setting.Key, gr, drawRect.Width, minMaxes);
						if (value.Brush != null)
						{
						    // GetFormattedValue creates a new brush for each tinted cell, so it is
						    // disposed right after use.
						    gr.FillRectangle(value.Brush, drawRect.X, drawRect.Y, drawRect.Width, drawRect.Height);
						    value.Brush.Dispose();
						}

						// Text is skipped in cells 20 px wide or less, and grid lines in cells 4
						// px wide or less, so zoomed-out charts show only the tint.
						if (drawRect.Width > 20)
						    gr.DrawString(value.Text, font, FontBrush, drawRect, this.stringFormat);

						if (drawRect.Width > 4) 
							gr.DrawRectangle(GridPen, drawRect.X, drawRect.Y, drawRect.Width, drawRect.Height);
					}
	            }

	            if (selectedRow != -1)
	            {
		            float borderY1 = bounds.Top + selectedRow * columnHight;
		            float borderY2 = borderY1 + columnHight;
		            // The bottom edge of a Rectangle lies outside it, so the last row's lower line
		            // is moved up one pixel to stay within the clip.
		            if (borderY2 >= bounds.Bottom)
			            borderY2 = bounds.Bottom - 1;
		            gr.DrawLine(this.linePen, bounds.X, borderY1, bounds.Right, borderY1);
		            gr.DrawLine(this.linePen, bounds.X, borderY2, bounds.Right, borderY2);
	            }
            }
            catch (Exception ex)
            {
	            // A failure while painting is logged rather than rethrown; the finally block still
	            // removes the clip so later renderers are not clipped.
	            Core.Instance.Loggers.Log(ex);
            }
            finally
            {
	            gr.ResetClip();
            }

            int preferredWidthScales = drawingAdvParams.LayoutInfo.PreferredWidthScales;
            // Extends the body to the right by the header width, so right-clicking either the
            // table or the header opens the column menu.
            this.rectangle = new Rectangle(bounds.Left, bounds.Top, bounds.Width + preferredWidthScales, bounds.Height);
            this.DrawHeader(gr, bounds.Right, bounds.Top, bounds.Bottom, preferredWidthScales, columnHight, selectedRow);
        }

        /// <summary>
        /// Builds a per-statistic min and max over every ColumnsSettings key, hidden columns
        /// included, for the profiles that overlap firstTime..lastTime. NaN values are skipped, so
        /// a statistic with no data in any profile has no entry, and its cells then get no tint.
        /// </summary>
        private Dictionary<TPOChartStatisticRendererItemType, MinMax> GetMinMax(TPOChartCasheItem cashItem, long firstTime, long lastTime)
        {
	        var minMaxes = new Dictionary<TPOChartStatisticRendererItemType, MinMax>();

	        for (int i = 0; i < cashItem.Profiles.Count; i++)
	        {
		        var tpoItem = cashItem.Profiles[i];

		        if (tpoItem.RightTime.Ticks < firstTime)
			        continue;
		        if (tpoItem.LeftTime.Ticks > lastTime)
			        continue;
		        if (tpoItem.Profiles.Count == 0)
			        continue;

		        double value = 0;
		        foreach (var setting in ColumnsSettings.Keys)
		        {
			        value = this.GetValue(tpoItem, setting);
			        if (double.IsNaN(value))
				        continue;

			        if (!minMaxes.ContainsKey(setting))
			        {
				        minMaxes[setting] = new MinMax() { Min = value, Max = value };
			        }
			        else
			        {
				        minMaxes[setting].Min = Math.Min(minMaxes[setting].Min, value);
				        minMaxes[setting].Max = Math.Max(minMaxes[setting].Max, value);
			        }
		        }
	        }

	        return minMaxes;
        }

        /// <summary>
        /// A non-left click inside the table or header area returns a menu with one visibility
        /// toggle per column, in ColumnsSettings order; any other click falls through to the base
        /// menu.
        /// </summary>
        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
	        if (e.Button == NativeMouseButtons.Left || !rectangle.Contains(e.Location))
		        return base.GetContextMenu(e, chart);

	        var itemsMenu = new NativeContextMenu(new NativeMenuItem[] { });

	        foreach (var item in ColumnsSettings)
	        {
		        var menuItem = new SetProfileStatisticsColumnVisibilityChartCommand(this, item.Key).ToNativeMenuItem(this.chart.CommandProcessor);
		        itemsMenu.Items.Add(menuItem);
	        }

	        return itemsMenu;
        }

        /// <summary>
        /// Price statistics use the symbol's price format, and volume, delta, trades and VA volume
        /// use the chart's quantity format with the lots setting. Counts and tick ranges fall to
        /// ToString. Text wider than the cell is replaced whole by "...", not cut down.
        /// </summary>
        private string GetColumnText(object key, TPOChartStatisticRendererItemType type, Graphics gr, float width)
        {
	        double v = (double)key;

	        string value;
	        switch (type)
	        {
		        case TPOChartStatisticRendererItemType.VAH:
		        case TPOChartStatisticRendererItemType.VAL:
		        case TPOChartStatisticRendererItemType.POC:
		        case TPOChartStatisticRendererItemType.MidPoint:
		        case TPOChartStatisticRendererItemType.RF:
		        case TPOChartStatisticRendererItemType.ProfileRange:
		        case TPOChartStatisticRendererItemType.VARange:
		        case TPOChartStatisticRendererItemType.IBHigh:
		        case TPOChartStatisticRendererItemType.IBLow:
		        case TPOChartStatisticRendererItemType.IBRange:
					value = chart.Model.Symbol.FormatPrice(v);
			        break;
		        case TPOChartStatisticRendererItemType.Volume:
		        case TPOChartStatisticRendererItemType.Delta:
		        case TPOChartStatisticRendererItemType.Trades:
		        case TPOChartStatisticRendererItemType.VAVolume:
					value = chart.FormattedValueProvider.FormatQuantity(v, chart.Model.Symbol, VolumeAnalysisUtils.DisplayInLots);
			        break;
		        default:
			        value = key.ToString();
			        break;
	        }

	        var length = gr.MeasureString(value, this.font).Width;

	        if (length <= width)
		        return value;

	        return Ellipsis;
		}

		/// <summary>
		/// Returns the cell text and, when the column has a usable range, a new brush the caller
		/// must dispose. NaN yields empty text and no brush. A column with no min/max entry, or one
		/// whose min equals max (such as a single profile on screen), gets text but no tint.
		/// </summary>
		private FormattedValue GetFormattedValue(TPOChartItem tpoItem, TPOChartStatisticRendererItemType type, Graphics gr, float width, Dictionary<TPOChartStatisticRendererItemType, MinMax> minMaxes)
        {
			FormattedValue value = new FormattedValue();

			double v = this.GetValue(tpoItem, type);
			if (double.IsNaN(v))
			{
				value.Text = string.Empty;
				return value;
			}

			value.Text = this.GetColumnText(v, type, gr, width);

	        if (!minMaxes.ContainsKey(type))
				return value;

			double min = minMaxes[type].Min;
			double max = minMaxes[type].Max;

			if (max == min)
				return value;

			Color color;
			// Without negative highlighting, one color scales over the full min..max. With it, a
			// positive value scales over 0..max in the positive color, and any other value scales
			// over min..0 in the negative color.
			if (!ColumnsSettings[type].UseNegativeHightLight)
			{
				color = ColumnsSettings[type].PositiveHighlightColor;
			}
			else
			{
				if (v > 0)
				{
					min = 0;
					color = ColumnsSettings[type].PositiveHighlightColor;
				}
				else
				{
					max = 0;
					color = ColumnsSettings[type].NegativeHighlightColor;
				}
			}

			// Comes up with negative highlighting when v is 0 and the smallest value is 0 as well.
			// For example, deltas 0..300 with v = 0 set max to 0, which equals min, so the cell
			// gets no tint and the division below is never reached.
			if (max == min)
				return value;

			// Brightness runs from 0 to the color's own alpha. A positive value gets alpha in
			// proportion to its distance from min. With negative highlighting, a non-positive value
			// gets alpha in proportion to its distance from max, so the largest negative delta is
			// the most opaque. Example:
			// min 0, max 200, v 150, alpha 127 gives 127 * 0.75 = 95.25, rounded to 95.
			int colorNum = v > 0 || !ColumnsSettings[type].UseNegativeHightLight ? (int)Math.Round(color.A * ((v - min) / (max - min)), 0) : (int)Math.Round(color.A * (1 - (v - min) / (max - min)), 0);

			// Keeps the alpha within the 0..255 range that Color.FromArgb accepts, since it throws
			// outside it.
			if (colorNum > 255)
				colorNum = 255;
			else if (colorNum < 0)
				colorNum = 0;

			value.Brush = new SolidBrush(Color.FromArgb(colorNum, color));

			return value;
        }

        /// <summary>
        /// Turns one profile and statistic into a number. The volume, delta, trades and VA volume
        /// cases ask the profile for volume info on each call and return NaN when none is
        /// available, which leaves the cell blank. Types not listed return 0.
        /// </summary>
        public double GetValue(TPOChartItem tpoItem, TPOChartStatisticRendererItemType mode)
        {
	        double result = 0;

	        switch (mode)
	        {
		        case TPOChartStatisticRendererItemType.TPO:
			        result = tpoItem.TPO;
			        break;
		        case TPOChartStatisticRendererItemType.VAH:
			        result = tpoItem.VolumeAreaUpperPrice;
			        break;
		        case TPOChartStatisticRendererItemType.VAL:
			        result = tpoItem.VolumeAreaDownPrice;
			        break;
		        case TPOChartStatisticRendererItemType.POC:
			        result = tpoItem.POCLevel;
			        break;
		        case TPOChartStatisticRendererItemType.MidPoint:
			        result = tpoItem.MidPointLevel;
			        break;
		        case TPOChartStatisticRendererItemType.RF:
			        result = tpoItem.RF;
			        break;
		        case TPOChartStatisticRendererItemType.Volume:
			        var cashVolumeHolder = tpoItem.GetTPOChartItemVolumeInfo(chart.MainCashItemSeries.CashItem.historicalData, chart.Model.SessionsContainer);
			        if (cashVolumeHolder != null && cashVolumeHolder.HaveAnyData)
				        result = cashVolumeHolder.TotalVolume;
			        else
				        result = double.NaN;
			        break;
		        case TPOChartStatisticRendererItemType.Delta:
			        var cashDeltaHolder = tpoItem.GetTPOChartItemVolumeInfo(chart.MainCashItemSeries.CashItem.historicalData, chart.Model.SessionsContainer);
			        if (cashDeltaHolder != null && cashDeltaHolder.HaveAnyData)
				        result = cashDeltaHolder.TotalDelta;
			        else
				        result = double.NaN;
			        break;
		        case TPOChartStatisticRendererItemType.Trades:
			        var cashTotalTradesHolder = tpoItem.GetTPOChartItemVolumeInfo(chart.MainCashItemSeries.CashItem.historicalData, chart.Model.SessionsContainer);
			        if (cashTotalTradesHolder != null && cashTotalTradesHolder.HaveAnyData)
				        result = cashTotalTradesHolder.TotalTrades;
			        else
				        result = double.NaN;
			        break;
		        case TPOChartStatisticRendererItemType.TPOUp:
			        result = tpoItem.TPO_Up;
			        break;
		        case TPOChartStatisticRendererItemType.TPODown:
			        result = tpoItem.TPO_Down;
			        break;
		        case TPOChartStatisticRendererItemType.POCCount:
			        result = tpoItem.POC_TPO_Count;
			        break;
		        case TPOChartStatisticRendererItemType.VAVolume:
			        var cashTotalVolumeVAHolder = tpoItem.GetTPOChartItemVolumeInfo(chart.MainCashItemSeries.CashItem.historicalData, chart.Model.SessionsContainer);
			        if (cashTotalVolumeVAHolder != null && cashTotalVolumeVAHolder.HaveAnyData)
				        result = cashTotalVolumeVAHolder.TotalVolumeVA;
			        else
				        result = double.NaN;
			        break;
		        case TPOChartStatisticRendererItemType.ProfileRange:
			        result = tpoItem.Profile_Range;
			        break;
		        case TPOChartStatisticRendererItemType.ProfileRangeTicks:
			        // The division runs in decimal so exact multiples come out whole; for example,
			        // range 0.75 with tick size 0.25 gives 3, not a binary rounding near 3.
			        result = (double)((decimal)tpoItem.Profile_Range / (decimal)chart.Model.CurrentSymbolTickSize);
			        break;
		        case TPOChartStatisticRendererItemType.VARange:
			        result = tpoItem.VA_Range;
			        break;
		        case TPOChartStatisticRendererItemType.VARangeTicks:
			        result = (double)((decimal)tpoItem.VA_Range / (decimal)chart.Model.CurrentSymbolTickSize);
			        break;
		        case TPOChartStatisticRendererItemType.IBHigh:
			        result = tpoItem.IBUpperPrice;
			        break;
		        case TPOChartStatisticRendererItemType.IBLow:
			        result = tpoItem.IBDownPrice;
			        break;
		        case TPOChartStatisticRendererItemType.IBRange:
			        result = tpoItem.IB_Range;
			        break;
		        case TPOChartStatisticRendererItemType.IBRangeTicks:
			        result = (double)((decimal)tpoItem.IB_Range / (decimal)chart.Model.CurrentSymbolTickSize);
			        break;
	        }

	        return result;
        }

        /// <summary>
        /// Writes the given colors into every column of the group, negative color included. The
        /// non-Delta groups pass no second color, so theirs becomes Color.Empty. Does nothing while
        /// ColumnsSettings is null, which is the case when the constructor calls ThemeChanged.
        /// </summary>
        private void UpdateColorsByGroup(TPOChartStatisticRendererItemGroup group, Color color, Color color2 = default(Color))
        {
	        if (ColumnsSettings == null)
		        return;

	        foreach (var item in this.ColumnsSettings)
	        {
		        TPOChartStatisticRendererItemGroup type = GetProfileStatisticsRendererItemGroup(item.Key);
		        if (group == type)
		        {
					item.Value.PositiveHighlightColor = color;
			        item.Value.NegativeHighlightColor = color2;
				}
	        }
        }

        /// <summary>
        /// Volume and VA volume map to Volume, and Delta and Trades each to their own group; every
        /// other type falls to General.
        /// </summary>
        private static TPOChartStatisticRendererItemGroup GetProfileStatisticsRendererItemGroup(TPOChartStatisticRendererItemType type)
        {
	        switch (type)
	        {
		        case TPOChartStatisticRendererItemType.Volume:
		        case TPOChartStatisticRendererItemType.VAVolume:
			        return TPOChartStatisticRendererItemGroup.Volume;
		        case TPOChartStatisticRendererItemType.Delta:
			        return TPOChartStatisticRendererItemGroup.Delta;
		        case TPOChartStatisticRendererItemType.Trades:
			        return TPOChartStatisticRendererItemGroup.Trades;
	        }

	        return TPOChartStatisticRendererItemGroup.General;
        }

        /// <summary>
        /// Each call resets the highlight colors to theme colors at alpha 127, replacing any colors
        /// picked in Settings, so a full-range tint is about half opaque. HeaderGridColor is set
        /// twice, and the later PrimaryBackColor value is the one kept.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

	        this.ProfileColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
	        this.VolumeColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.AccentColor);
	        this.TradesColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.WarningColor);
	        this.PositiveDeltaColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.SuccessColor);
	        this.NegativeDeltaColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.DangerColor);

	        this.GridColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
	        this.FontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

	        this.HeaderFontColor = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
	        this.HeaderGridColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
	        this.HoveredHeaderFontColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
	        this.HoverLineColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
	        this.DefaultCellColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;

	        this.font = Resources.Fonts.TableDefault;

	        this.HeaderGridColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
	        this.HeaderBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.General, this.ProfileColor);
	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Volume, this.VolumeColor);
	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Trades, this.TradesColor);
	        this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Delta, this.PositiveDeltaColor, this.NegativeDeltaColor);
        }

        /// <summary>
        /// Paints one label per visible row in a strip that starts at the table's right edge, using
        /// the same row height and dictionary order as Draw. The row under the cursor gets the
        /// hover font color.
        /// </summary>
        private void DrawHeader(Graphics gr, float left, float top, float bottom, float width, float heigth, int selectedRow)
        {
	        try
	        {
		        // The clip is one pixel wider than the strip, and the label rectangle starts 4 px
		        // in from its left edge.
		        gr.SetClip(new RectangleF(left, top, width + 1, bottom - top));

		        int curRow = 0;

		        var drawRect = new RectangleF(left + 4, 0, width, heigth);

		        foreach (var setting in this.ColumnsSettings)
		        {
			        // Y is set before the visibility test, but curRow only grows for visible rows,
			        // so hidden entries never shift the labels.
			        drawRect.Y = top + curRow * heigth;

			        if (!ColumnsSettings[setting.Key].Visible)
				        continue;

					gr.FillRectangle(this.HeaderBackBrush, drawRect.X, drawRect.Y, drawRect.Width, drawRect.Height);

			        if (selectedRow != curRow)
					    gr.DrawString(setting.Value.Text, this.font, this.HeaderFontBrush, drawRect, Utils.StringFormatNearCenter);
			        else
				        gr.DrawString(setting.Value.Text, this.font, this.HeaderFontHoverBrush, drawRect, Utils.StringFormatNearCenter);

					curRow++;
			    }
			}
	        finally
	        {
		        gr.ResetClip();
	        }
        }

        /// <summary>
        /// Refreshes every column's header text and records the symbol's volume type, or None when
        /// there is no symbol, so Draw can tell when to localize again.
        /// </summary>
        public override void Localize()
        {
	        SymbolVolumeType volumeType = SymbolVolumeType.None;

	        if (chart.Model.Symbol != null)
		        volumeType = chart.Model.Symbol.VolumeType;

	        foreach (var type in this.ColumnsSettings)
		        type.Value.Text = GetLocalized(type.Key);

			this.volumeType = volumeType;
	        base.Localize();
        }

        /// <summary>
        /// Gives a column's header and settings label; the TPO row uses the component name
        /// resource, and an unlisted type gives an empty string.
        /// </summary>
        public static string GetLocalized(TPOChartStatisticRendererItemType mode)
        {
	        string result;

	        switch (mode)
	        {
		        case TPOChartStatisticRendererItemType.TPO:
			        result = loc._(Resources.ComponentName);
			        break;
		        case TPOChartStatisticRendererItemType.VAH:
			        result = loc._("VAH");
			        break;
		        case TPOChartStatisticRendererItemType.VAL:
			        result = loc._("VAL");
			        break;
		        case TPOChartStatisticRendererItemType.POC:
			        result = loc._("POC price");
			        break;
		        case TPOChartStatisticRendererItemType.MidPoint:
			        result = loc._("Mid point");
			        break;
		        case TPOChartStatisticRendererItemType.RF:
			        result = loc._("R.F.");
			        break;
		        case TPOChartStatisticRendererItemType.Volume:
			        result = loc._("Profile volume");
			        break;
		        case TPOChartStatisticRendererItemType.Delta:
			        result = loc._("Profile delta");
			        break;
		        case TPOChartStatisticRendererItemType.Trades:
			        result = loc._("Profile trades");
			        break;
		        case TPOChartStatisticRendererItemType.TPOUp:
			        result = loc._("TPO up");
			        break;
		        case TPOChartStatisticRendererItemType.TPODown:
			        result = loc._("TPO down");
			        break;
		        case TPOChartStatisticRendererItemType.POCCount:
			        result = loc._("POC TPO count");
			        break;
		        case TPOChartStatisticRendererItemType.VAVolume:
			        result = loc._("VA volume");
			        break;
		        case TPOChartStatisticRendererItemType.ProfileRange:
			        result = loc._("Profile range");
			        break;
		        case TPOChartStatisticRendererItemType.ProfileRangeTicks:
			        result = loc._("Profile range ticks");
			        break;
		        case TPOChartStatisticRendererItemType.VARange:
			        result = loc._("VA range");
			        break;
		        case TPOChartStatisticRendererItemType.VARangeTicks:
			        result = loc._("VA range ticks");
			        break;
		        case TPOChartStatisticRendererItemType.IBHigh:
			        result = loc._("IB Upper Price");
			        break;
		        case TPOChartStatisticRendererItemType.IBLow:
			        result = loc._("IB Low Price");
			        break;
		        case TPOChartStatisticRendererItemType.IBRange:
			        result = loc._("IB Range");
			        break;
		        case TPOChartStatisticRendererItemType.IBRangeTicks:
			        result = loc._("IB Range Ticks");
			        break;
		        default:
			        result = string.Empty;
			        break;
	        }

	        return result;
        }

        /// <summary>
        /// Height requested from the docking layout: one text line per visible row, or 0 when the
        /// renderer is hidden.
        /// </summary>
        private int GetHeight()
        {
            if (!Visible)
                return 0;

            return (int)(VisibleColumnsCount * charHight);
        }

        #region TimePeriodsRenderer* specific implementation

        public override void Dispose()
        {
            // After Dispose, IsAlive reports false, and chart is cleared, so Draw must not run
            // again.
            IsAlive = false;
            chart = null;

            base.Dispose();
        }

        /// <summary>
        /// Widest visible header text plus 5 px, rounded up; 0 when no column is visible.
        /// </summary>
        public int GetPreferredHederWidth(Graphics gr)
        {
            int width = 0;
            foreach (var settigns in ColumnsSettings)
                if (settigns.Value.Visible)
                    width = Math.Max(width, (int)Math.Ceiling((gr.MeasureString(settigns.Value.Text, this.font).Width) + 5));

            return width;
        }

        /// <summary>
        /// Reads and writes the dictionary directly, so the column must be one of the keys
        /// SetDefaults created, or the indexer throws.
        /// </summary>
        internal bool IsColumnVisible(TPOChartStatisticRendererItemType column)
        {
            return ColumnsSettings[column].Visible;
        }

        internal void SetColumnVisibility(TPOChartStatisticRendererItemType column, bool visibility)
        {
            ColumnsSettings[column].Visible = visibility;
        }

        /// <summary>
        /// The getter builds a fresh settings list each time. The setter reads items back by the
        /// same names, nameof for the flags and colors, "Delta Colors" for the pair and each type's
        /// ToString for the columns, and applies only the items present.
        /// </summary>
        public override IList<SettingItem> Settings
	    {
			get
			{
				const string deltaText = "Delta Colors";
				const string headerText = "Header Colors";

				var groupHighlight = new SettingItemSeparatorGroup(loc._("Highlight"), 10);

				var settings = new List<SettingItem>();

				// Hides every item below unless the Visible switch is on.
				var enabled = new SettingItemRelationVisibility(nameof(Visible), new object[] { true });

				settings.Add(new SettingItemBoolean(nameof(Visible), this.Visible)
				{
					Text = string.Format(loc._(Resources.EnablePlugin)),
					SeparatorGroup = groupHighlight,
					SortIndex = 1000
				});

				settings.Add(new SettingItemColor(nameof(ProfileColor), ProfileColor)
				{
					Text = string.Format(loc._("Profile color")),
					ColorText = loc._("color"),
					SeparatorGroup = groupHighlight,
					SortIndex = 1005,
					Relation = enabled
				});

				// Labels for the volume and trades colors come from the localized Ask and Bid
				// field names for the symbol's volume type.
				settings.Add(new SettingItemColor(nameof(VolumeColor), VolumeColor)
				{
					Text = string.Format(loc._("{0} volume color"), VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.Ask, this.SymbolVolumeType)),
					ColorText = loc._("color"),
					SeparatorGroup = groupHighlight,
					SortIndex = 1009,
					Relation = enabled
				});

				settings.Add(new SettingItemColor(nameof(TradesColor), TradesColor)
				{
					Text = string.Format(loc._("{0} volume color"), VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.Bid, this.SymbolVolumeType)),
					ColorText = loc._("color"),
					SeparatorGroup = groupHighlight,
					SortIndex = 1010,
					Relation = enabled
				});

				settings.Add(new SettingItemPairColor(deltaText, new PairColor(this.PositiveDeltaColor, this.NegativeDeltaColor, "Positive", "Negative"))
				{
					Text = loc._(headerText),
					SeparatorGroup = groupHighlight,
					SortIndex = 1020,
					Relation = enabled
				});

				var group = new SettingItemSeparatorGroup(string.Empty, 20);

				// One check box per ColumnsSettings entry, named by the type's ToString so the
				// setter can match each box to its column.
				var items = this.ColumnsSettings.Select(t => (SettingItem)new SettingItemBoolean(t.Key.ToString(), t.Value.Visible)
				{
					Text = GetLocalized(t.Key)
				}).ToList();

				settings.Add(new SettingItemBooleanLocalized("Columns", items)
				{
					SeparatorGroup = group,
					SortIndex = 1030,
					Relation = enabled
				});

				return settings;
			}
			set
			{
				if (value.GetItemByName(nameof(Visible)) is SettingItemBoolean switchOffon)
					this.Visible = (bool)switchOffon.Value;

				// Each color change is copied into the group's column settings straight away,
				// because GetFormattedValue reads colors from there and not from these fields.
				if (value.GetItemByName(nameof(ProfileColor)) is SettingItemColor background)
				{
					ProfileColor = (Color)background.Value; 
					this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.General, this.ProfileColor);
				}

				if (value.GetItemByName(nameof(VolumeColor)) is SettingItemColor backgroundVA)
				{
					VolumeColor = (Color)backgroundVA.Value;
					this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Volume, this.VolumeColor);
				}

				if (value.GetItemByName(nameof(TradesColor)) is SettingItemColor backgroundIB)
				{
					TradesColor = (Color)backgroundIB.Value;
					this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Trades, this.TradesColor);
				}

	            // Matches the deltaText name used by the getter; the pair's first color is
	            // positive and its second negative.
	            if (value.GetItemByName("Delta Colors") is SettingItemPairColor deltaElement)
	            {
		            PairColor pairColor = (PairColor)deltaElement.Value;
		            this.PositiveDeltaColor = pairColor.Color1;
		            this.NegativeDeltaColor = pairColor.Color2;

		            this.UpdateColorsByGroup(TPOChartStatisticRendererItemGroup.Delta, this.PositiveDeltaColor, this.NegativeDeltaColor);
	            }

				if (value.GetItemByName("Columns") is SettingItemBooleanLocalized headerElement)
				{
					if (headerElement.Value is List<SettingItem> headerItems)
					{
						foreach (var item in this.ColumnsSettings)
						{
							// Columns with no matching check box keep their current visibility.
							if (headerItems.GetItemByName(item.Key.ToString()) is SettingItemBoolean headerBoolean)
								item.Value.Visible = (bool)headerBoolean.Value;
						}
					}
                }
            }
	    }

        internal override void ApplyVisibilityShowVolumeProfile(bool visibility)
        {
            // Runs through the chart's command processor and does not change this renderer
            // directly.
            chart.CommandProcessor.ExecuteCommand(new SetTimeStatisticsVisibilityChartCommand(chart, visibility));
        }


		#endregion

		#region IChartDockableRenderer members

		/// <summary>
		/// Always reports Bottom, and assignments are ignored.
		/// </summary>
		public DockStyle Docking
	    {
		    // temporary used only Bottom docking
		    get { return DockStyle.Bottom; }
		    set { }
	    }

	    public Size Size
	    {
		    // Width is 0 and only height is reported; the setter ignores any value.
		    get => new Size(0, GetHeight());
		    set { }
	    }

	    /// <summary>
	    /// Draw copies this value as the area to paint the table body in.
	    /// </summary>
	    public Rectangle Rectangle
	    {
		    get => rendererRectangle;
		    set => rendererRectangle = value;
	    }

	    public bool IsAlive
	    {
		    get => _isAlive;
		    private set => _isAlive = value;
	    }
		#endregion
	}
}
