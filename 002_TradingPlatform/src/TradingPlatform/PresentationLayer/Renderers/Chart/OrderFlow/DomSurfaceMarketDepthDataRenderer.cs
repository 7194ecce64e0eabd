/*
 * Draws an order-book side panel for a DOM surface chart, with up to four columns of per-price
 * bars and numbers. The user can resize the whole panel and pairs of neighbouring columns with the
 * mouse. The constructor sets up a market-depth provider that reads level-2 asks and bids from the
 * chart's historical data. TickAsync keeps the provider's level count and tick size in line with
 * settings and the chart model. Draw sizes the visible columns by their stored widths, paints the
 * cumulative polygons, then paints one row per visible level. The mouse handlers share
 * MouseMovingMode, movingColumn and the cached widths and positions.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Native;
    using TradingPlatform.PresentationLayer.Plugins;

    /// <summary>
    /// Renderer used as the chart's order-flow panel; it owns its depth provider and four column
    /// models. Rectangle must be set by the layout before Draw, because every column position, the
    /// resize handle and the title hit area are derived from it on each draw.
    /// </summary>
    public class DomSurfaceMarketDepthDataRenderer : ChartBaseRenderer, DOMSurface.IOrderFlowRenderer
    {
        /// <summary>
        /// Created and configured in the public constructor; Draw reads its DataContainers and
        /// Instrument forwards to its CurrentSymbol.
        /// </summary>
        public MarketDepthDataProvider MarketDeptDataProvider;
        
        /// <summary>
        /// total area of current renderer (with all columns included)
        /// </summary>
        public Rectangle Rectangle;

        #region model columns
        /// <summary>
        /// Its bars and numbers come from each level's Cumulative value, scaled against the largest
        /// cumulative value among the visible levels.
        /// </summary>
        private readonly MarketDepthDataRendererColumn AskCol;

        /// <summary>
        /// Its bars and numbers come from each level's Size, scaled against the largest visible
        /// size.
        /// </summary>
        private readonly MarketDepthDataRendererColumn BidCol;

        /// <summary>
        /// Its bars come from each level's Imbalance, and its text is that value converted as an
        /// integer.
        /// </summary>
        private readonly MarketDepthDataRendererColumn ClusterCol;

        /// <summary>
        /// Besides per-row Size bars, this column gets two filled polygons built from cumulative
        /// values, and it has its own alignment setting for those polygons.
        /// </summary>
        private readonly MarketDepthSizeCumulatieveDataRendererColumn CumulativeCol;

        /// <summary>
        /// List order is the left-to-right drawing order. It also defines which column counts as
        /// the right neighbour when a border is dragged.
        /// </summary>
        private readonly List<MarketDepthDataRendererColumn> ColumnsCollection;
        #endregion model columns

        /// <summary>
        /// Set in ProcessMouseDown, read by ProcessMouseMove, GetCursor and Draw (accent handle),
        /// and always reset to None in ProcessMouseUp.
        /// </summary>
        private MarketDepthDataRendererMouseMovingMode MouseMovingMode = MarketDepthDataRendererMouseMovingMode.None;
        
        // caching width before resizing to calculate diff
        private int widthCacheBeforResizing; 
        
        /// <summary>
        /// Supplies the tick size, the quantity formatter, the historical data for the provider and
        /// the windows container that is re-laid out when the panel width changes.
        /// </summary>
        private readonly DomSurfaceChart _chart;
        private ColorResource primaryBackgroundColor;
        private ColorResource secondaryBackgroundColor;
        private ColorResource accentColor;
        private ColorResource textColorBrush;
        private Font textFont;

        private readonly StringFormat textLeftStringFormat;
        private readonly StringFormat textRightStringFormat;
        private readonly StringFormat textTitleStringFormat;

        /// <summary>
        /// Rebuilt on each Draw as a 5 px strip that straddles the panel's left edge, from X-2 to
        /// X+3.
        /// </summary>
        private Rectangle columnResizingRectangle; // invisible small rectangle for mouse hover event for resizing
        /// <summary>
        /// Set by Draw to the title band at the top of the panel; GetContextMenu opens the column
        /// menu only when a click falls inside it.
        /// </summary>
        private Rectangle columnTitleRectangle;
        
        /// <summary>
        /// Pointer position at the last mouse down; a panel-width drag measures its horizontal
        /// delta from this point.
        /// </summary>
        private Point widthCacheResizing;
        
        public DomSurfaceSettings OrderFlowRendererSettings { get; set; }

        /// <summary>
        /// Set only while a column border is dragged; the column to its right is looked up with
        /// GetRightRenderedNeighbor on each move.
        /// </summary>
        private MarketDepthDataRendererColumn movingColumn; // column located right to current column

        /// <summary>
        /// Starts at 200, changes while the left edge is dragged (never below 50) and is saved in
        /// Settings as a hidden integer.
        /// </summary>
        public int PreferredWidth { get; set; }
        /// <summary>
        /// Passed to the quantity formatter when row numbers are drawn.
        /// </summary>
        public Symbol Instrument { get => this.MarketDeptDataProvider.CurrentSymbol; set => this.MarketDeptDataProvider.CurrentSymbol = value; }

        private ColorResource PrimaryBackgroundColor { get => primaryBackgroundColor; set => primaryBackgroundColor = value; }
        private ColorResource SecondaryBackgroundColor { get => secondaryBackgroundColor; set => secondaryBackgroundColor = value; }
        private ColorResource AccentColor { get => accentColor; set => accentColor = value; }
        private ColorResource TextColorBrush { get => textColorBrush; set => textColorBrush = value; }
        private Font TextFont { get => textFont; set => textFont = value; }

        /// <summary>
        /// Shared defaults for the public constructor; the four colour resources stay uncoloured
        /// until ThemeChanged assigns theme colours.
        /// </summary>
        private DomSurfaceMarketDepthDataRenderer()
        {
            this.PreferredWidth = 200;

            this.MouseMovingMode = MarketDepthDataRendererMouseMovingMode.None;

            this.PrimaryBackgroundColor = new ColorResource();
            this.SecondaryBackgroundColor = new ColorResource();
            this.AccentColor = new ColorResource();
            this.TextColorBrush = new ColorResource();

            // A 9 px font; Draw compares its height with the row height to decide whether row
            // numbers fit.
            this.TextFont = new Font(KeysConverter.TextFont, 9f, FontStyle.Regular, GraphicsUnit.Pixel);

            this.textLeftStringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap
            };

            this.textRightStringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Far,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap
            };
        }

        /// <summary>
        /// Order matters here: this() must run first for the string formats and colour objects.
        /// ThemeChanged must come last, because it calls OnThemeChanged on every column, and the
        /// columns exist only after the initializers above.
        /// </summary>
        public DomSurfaceMarketDepthDataRenderer(DomSurfaceChart chart) : this()
        {
            this._chart = chart;

            this.MarketDeptDataProvider = new MarketDepthDataProvider();
            this.MarketDeptDataProvider.Initialize();
            this.MarketDeptDataProvider.IsActive = true;
            this.MarketDeptDataProvider.AggregateByPrice = true;
            // Starts with 10 levels; TickAsync re-populates whenever the configured DOMLevelsCount
            // differs from the provider's Level2Count.
            this.MarketDeptDataProvider.Populate(10); // contol this param via preferences

            // The provider pulls its ask and bid arrays through this callback instead of a direct
            // subscription.
            this.MarketDeptDataProvider.OnExternalSource += () => this.GetExternalDefaultData();
            
            // Ellipsis trimming lets a long localized title fit the column width minus both
            // indents without wrapping.
            this.textTitleStringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap,
                Trimming = StringTrimming.EllipsisCharacter
            };

            // Columns initialization
            this.CumulativeCol = new()
            {
                Key = KeysConverter.DOMSurfaceColumnCumulativeKey,
                Width = 80,
                Visible = true
            };

            // Every column starts with weight 80, so the visible ones share the panel equally.
            // With only Cumulative and Cluster visible, each gets half of Rectangle.Width.
            this.BidCol = new()
            {
                Key = KeysConverter.DOMSurfaceColumnBidKey,
                Width = 80,
                Visible = false
            };

            this.AskCol = new()
            {
                Key = KeysConverter.DOMSurfaceColumnAskKey,
                Width = 80,
                Visible = false
            };

            this.ClusterCol = new()
            {
                Key = KeysConverter.DOMSurfaceColumnClustrerKey,
                Width = 80,
                Visible = true
            };

            // Listed left to right: Cumulative, Bid, Ask, Cluster.
            this.ColumnsCollection = new List<MarketDepthDataRendererColumn>()
            {
                this.CumulativeCol,
                this.BidCol,
                this.AskCol,
                this.ClusterCol
            };


            this.ThemeChanged(true);
        }


        // replace to externally provided thing
        private (Level2Item[] Ask, Level2Item[] Bid) GetExternalDefaultData()
        {
            // Null-conditionals cover a missing chart, series or cash item. Any data that is not
            // DomSurfaceHistoricalData yields two empty arrays, so the provider always gets arrays
            // and never null.
            var aggragatedData = 
                this._chart?.MainCashItemSeries?.CashItem?.historicalData
                    as DomSurfaceHistoricalData;
            if(aggragatedData != null)
                return (Ask: aggragatedData.Level2Asks, Bid: aggragatedData.Level2Bids);
            else
                return (Ask: new Level2Item[0], Bid: new Level2Item[0]);
        }

        /// <summary>
        /// Refreshes each column's resources first, then assigns the current theme's colours onto
        /// the ColorResource objects created in the private constructor.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            this.BidCol.OnThemeChanged();
            this.AskCol.OnThemeChanged();
            this.ClusterCol.OnThemeChanged();
            this.CumulativeCol.OnThemeChanged();

            this.AccentColor.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
            this.SecondaryBackgroundColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            this.PrimaryBackgroundColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
            this.TextColorBrush.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }



        /// <summary>
        /// Runs in three passes over the provider's levels: find the maxima within the visible
        /// price range, lay out and paint the header, then paint the cumulative polygons and the
        /// per-row bars inside a clip that excludes the title band.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // A hidden panel draws nothing, and its resize rectangles keep their last positions.
            if(this.Visible == false)
                return;
            // Saved so the finally block can restore it after the row clip is set; exceptions are
            // logged and not rethrown.
            var oldClip = gr.ClipBounds;
            try
            {
                // search for maximums in visible levels
                // --
                double maxSizeInWindow = double.MinValue;
                // These start at MinValue. The row loops below apply the same price filter, so
                // they divide by these maxima only after at least one visible level has set them.
                double maxCumulativeInWindow = double.MinValue;
                double maxImbalanceInWindow = double.MinValue;

                // Without these advanced parameters nothing is drawn, not even the background.
                var pcAdvParams = advParams as ChartRendererDrawingAdvancedParams;
                if (pcAdvParams == null || pcAdvParams.EvnorixChart == null)
                    return;

                // The price range is inclusive at both ends, from FminFloatY to FmaxFloatY.
                foreach (var item in this.MarketDeptDataProvider.DataContainers)
                {
                    if (item.Price >= window.FminFloatY && item.Price <= window.FmaxFloatY)
                    {
                        maxSizeInWindow = Math.Max(item.Size, maxSizeInWindow);
                        maxCumulativeInWindow = Math.Max(item.Cumulative, maxCumulativeInWindow);
                        maxImbalanceInWindow = Math.Max(item.Imbalance, maxImbalanceInWindow);
                    }
                }

                // Rows start below this title band, and the clip region below excludes it.
                const int tableTitleHeight = 18; // height of table title
                const int textIndent = 5; // left/right indent for content text


                // draw acrive area
                columnResizingRectangle.X = this.Rectangle.X - 2;
                // The handle strip is 5 px wide and starts 2 px left of the panel, so it reaches
                // from X-2 to X+3 over the full height.
                columnResizingRectangle.Y = this.Rectangle.Y;
                columnResizingRectangle.Width = 5;
                columnResizingRectangle.Height = this.Rectangle.Height;

                gr.FillRectangle(this.SecondaryBackgroundColor.Brush, this.Rectangle); // draw background
                // The handle is painted in the accent colour while a panel-width drag is in
                // progress.
                gr.FillRectangle((this.MouseMovingMode == MarketDepthDataRendererMouseMovingMode.Resizing) ? this.AccentColor.Brush : this.PrimaryBackgroundColor.Brush, columnResizingRectangle);

                // start drawing columns
                // --

                int distributedWidth = Rectangle.Width;
                // Column Width values act as relative weights, and hidden columns count as 0.
                // Example: a 200 px panel with two visible columns of weight 80 gives each
                // 80/160*200 = 100 px; truncation to int can lose a pixel per column.
                int totalPreferredWidth = this.ColumnsCollection.Sum(x => x.Visible ? x.Width : 0);
                this.ColumnsCollection.ForEach(
                    x => x.Rectangle.Width = (int)((x.Visible ? x.Width : 0) * 1d / totalPreferredWidth * distributedWidth));

                // Starts at 3 so the first column begins at Rectangle.X+3, the right edge of the
                // handle strip. Later columns are placed edge to edge.
                int totalColsWidth = 3; 
                foreach (var c in this.ColumnsCollection)
                {
                    if (c.Visible)
                    {
                        c.Rectangle.X = this.Rectangle.Left + totalColsWidth;
                        totalColsWidth += c.Rectangle.Width;

                        // The custom back colour is filled only below the title band.
                        c.Rectangle.Height = Rectangle.Height;
                        if (c.CustomBackColor.IsEmpty == false)
                        {
                            gr.FillRectangle(c.CustomColumnBackBrush, c.Rectangle.X, c.Rectangle.Y + tableTitleHeight, c.Rectangle.Width, c.Rectangle.Height- tableTitleHeight);
                        }
                    }
                }


                // Coordinates - decalced from bottom padding 2px
                // --
                #region first horizontal

                int bidAskRowHeight =
                    (int)Math.Round(
                        window.PointsConverter.GetScreenY(this._chart.Model.CurrentSymbolTickSize) -
                        window.PointsConverter.GetScreenY(this._chart.Model.CurrentSymbolTickSize *
                                                          2d)); // tick height

                // One tick's height in pixels, taken as GetScreenY(tick) minus GetScreenY(2*tick),
                // because screen Y decreases as price rises. Example: a 12.4 px tick gives 12. It
                // is clamped to 1, and a height of 1 switches rows to single lines.
                bidAskRowHeight = Math.Max(1, bidAskRowHeight); // it has to be atleast 1px
                // Row numbers are drawn only when a row is at least as tall as the font's line
                // height.
                bool drawText = bidAskRowHeight >= this.TextFont.Height;

                // A separator is drawn at each visible column's left edge, over the full panel
                // height.
                foreach (var c in this.ColumnsCollection)
                {
                    if (c.Visible)
                    {
                        gr.DrawLine(this.PrimaryBackgroundColor.Pen, c.Rectangle.X, this.Rectangle.Top, c.Rectangle.X, this.Rectangle.Bottom);
                    }
                }

                // The border being dragged is highlighted in the accent colour.
                if (this.movingColumn != null)
                {
                    gr.DrawLine(this.AccentColor.Pen, this.movingColumn.Rectangle.Right, Rectangle.Top, this.movingColumn.Rectangle.Right, Rectangle.Bottom);
                }
                
                // first horizontal
                gr.DrawLine(this.PrimaryBackgroundColor.Pen, 
                    this.columnResizingRectangle.Right +1, 
                    this.Rectangle.Top + tableTitleHeight,
                    this.Rectangle.Right, 
                    this.Rectangle.Top + tableTitleHeight);

                // draw texts
                foreach (var c in this.ColumnsCollection)
                {
                    // Each title is centred in the title band, inset by textIndent on both sides.
                    if (c.Visible)
                    {
                        gr.DrawString(c.Text, this.TextFont, this.TextColorBrush.Brush, new Rectangle(c.Rectangle.X + textIndent, Rectangle.Y, c.Rectangle.Width - 2 * textIndent, tableTitleHeight), textTitleStringFormat);
                    }
                }
                
                // Captures the title band for the context menu hit test; it stays empty until the
                // first draw.
                this.columnTitleRectangle.X = this.Rectangle.X;
                this.columnTitleRectangle.Y = this.Rectangle.Y;
                this.columnTitleRectangle.Width = this.Rectangle.Width;
                this.columnTitleRectangle.Height = tableTitleHeight;

                #endregion
                

                // start clipping
                gr.SetClip(new RectangleF(this.Rectangle.X, this.Rectangle.Y + tableTitleHeight + 1, this.Rectangle.Width, this.Rectangle.Height - tableTitleHeight - 1));

                // 2nd
                // source for behind table gradient effect
                // --
                double prevY = -100;
                // Reused for every cell: each row sets Y and Height, and each column sets X and
                // Width.
                Rectangle textRect = new Rectangle();
                
                // Each side becomes one polygon whose points sit at every visible level's centre
                // Y. The X of each point is offset from the aligned edge by that level's share of
                // the largest cumulative value.
                if (this.CumulativeCol.Visible)
                {
                    List<Point> filledPointsBid = new();
                    List<Point> filledPointsAsk = new();

                    // Half a row. The polygon's closing edges are pushed this far past the first
                    // and last points, so the outer rows are covered along their height.
                    int smallRadius = (int)(bidAskRowHeight / 2d);
                    int backgroundCumulativeVisualizationXStart              // custom color background fields
                        = this.CumulativeCol.Rectangle.X + textIndent;
                    int backgroundCumulativeVisualizationXEnd
                        = this.CumulativeCol.Rectangle.Right - textIndent;
                    int backgroundCumulativeVisualizationWidth 
                        = this.CumulativeCol.Rectangle.Width - 2 * textIndent;

                    // The edge the cumulative shape grows from, chosen by
                    // ContentCumulativeAligment.
                    int polygonEdgeX = (this.CumulativeCol.ContentCumulativeAligment == MarketDepthDataRendererContentAligment.Left)
                        ? backgroundCumulativeVisualizationXStart
                        : backgroundCumulativeVisualizationXEnd;

                    foreach (MDDataContainer item in this.MarketDeptDataProvider.DataContainers)
                    {
                        if (item.Price >= window.FminFloatY && item.Price <= window.FmaxFloatY)
                        {
                            int y = (int)Math.Round(window.PointsConverter.GetScreenY(item.Price));

                            // Example: cumulative 50, window maximum 200, usable width 70 gives a
                            // cWidth of 17 px after truncation.
                            int cWidth =
                                (int)(item.Cumulative / maxCumulativeInWindow *
                                      backgroundCumulativeVisualizationWidth);

                            Point point = new Point(backgroundCumulativeVisualizationXStart + cWidth, y);

                            // modify point according rendering settings
                            if (this.CumulativeCol.ContentCumulativeAligment ==
                                MarketDepthDataRendererContentAligment.Right)
                            {
                                // With right alignment the point is measured inward from the right
                                // end, so larger totals reach further left.
                                point = new Point(backgroundCumulativeVisualizationXEnd - cWidth, y);
                            }

                            // Any level whose PriceType is not Bid goes into the ask polygon.
                            if (item.PriceType == PriceType.Bid)
                            {
                                filledPointsBid.Add(point);
                            }
                            else
                            {
                                filledPointsAsk.Add(point);
                            }
                        }
                    }
                    
                    // ask/bid filled gradient. 
                    // --

                    // perapre begin/end of polygon edges
                    if (filledPointsBid.Count > 1)
                    {
                        // Needs at least two points. Two closing points are inserted at the front
                        // (baseline first, then the first point's X) and two are appended at the
                        // end (last point's X, then the baseline). FillPolygon closes the shape
                        // along the baseline.
                        Point bidPointFirst = filledPointsBid[0];
                        Point bidPointLast = filledPointsBid[filledPointsBid.Count-1];
                        filledPointsBid.Insert(0, new Point(bidPointFirst.X, bidPointFirst.Y + smallRadius));
                        filledPointsBid.Insert(0, new Point(polygonEdgeX, bidPointFirst.Y + smallRadius));
                        
                        filledPointsBid.Add(new Point(bidPointLast.X, bidPointLast.Y - smallRadius));
                        filledPointsBid.Add(new Point(polygonEdgeX, bidPointLast.Y - smallRadius));
                        
                        // Filled before the row bars, so the per-row bars paint over it.
                        gr.FillPolygon(this.CumulativeCol.BidCumulativeLevelBackResource.Brush, filledPointsBid.ToArray());
                    }

                    // Same construction as the bid polygon, with the ask brush.
                    if (filledPointsAsk.Count > 1)
                    {
                        Point askPointFirst = filledPointsAsk[0];
                        Point askPointLast = filledPointsAsk[filledPointsAsk.Count-1];
                        filledPointsAsk.Insert(0, new Point(askPointFirst.X, askPointFirst.Y + smallRadius));
                        filledPointsAsk.Insert(0,new Point(polygonEdgeX, askPointFirst.Y + smallRadius));
                        filledPointsAsk.Add(new Point(askPointLast.X, askPointLast.Y - smallRadius));
                        filledPointsAsk.Add(new Point(polygonEdgeX, askPointLast.Y - smallRadius));
                        
                        gr.FillPolygon(this.CumulativeCol.AskCumulativeLevelBackResource.Brush, filledPointsAsk.ToArray());
                    }
                }


                // 3rd
                foreach (MDDataContainer item in this.MarketDeptDataProvider.DataContainers)
                {
                    // Reset for each level, because the overlap check below can shrink it by one.
                    int renderHeight = bidAskRowHeight;

                    if (item.Price >= window.FminFloatY && item.Price <= window.FmaxFloatY)
                    {
                        int y = (int)Math.Round(window.PointsConverter.GetScreenY(item.Price));
                        // Centres the row on the price's Y; a 1 px row is drawn as a line at Y
                        // itself.
                        int actualY = (renderHeight == 1) ? y : (int)Math.Round(y - (renderHeight /2d));
                
                        // When a row would touch the row drawn before it, its height is shortened
                        // by 1 to leave a gap. Example: height 10, previous top 100, this top 90
                        // gives 90+10 >= 100, so the height becomes 9. The -100 sentinel skips
                        // this for the first row.
                        if (actualY+renderHeight >= prevY && prevY != -100 && renderHeight > 1)
                        {
                            renderHeight -= 1;
                        }

                        textRect.Y = actualY;
                        textRect.Height = renderHeight;

                        // Picks between each column's bid and ask resources and text brushes.
                        bool isBid = item.PriceType == PriceType.Bid;

                        if (this.BidCol.Visible)
                        {
                            int x = BidCol.Rectangle.X + textIndent;
                            textRect.X = x;
                            textRect.Width = this.BidCol.Rectangle.Width - 2 * textIndent;

                            // Example: size 30, window maximum 120, usable width 70 gives a 17 px
                            // bar.
                            int renderWidth = (int)((item.Size / maxSizeInWindow) * (this.BidCol.Rectangle.Width - 2 * textIndent));

                            // With right alignment the bar's left X moves so the bar ends at the
                            // text rectangle's right edge.
                            if (this.BidCol.ContentAligment == MarketDepthDataRendererContentAligment.Right)
                            {
                                x = textRect.Right - renderWidth;
                            }

                            // With 1 px rows a filled rectangle would be too thin, so a line of
                            // the same width is drawn instead.
                            if (renderHeight == 1)
                            {
                                gr.DrawLine(isBid? this.BidCol.BidLevelBackResource.Pen : this.BidCol.AskLevelBackResource.Pen, x, actualY, x + renderWidth, actualY);
                            }
                            else
                            {
                                gr.FillRectangle(isBid? this.BidCol.BidLevelBackResource.Brush : this.BidCol.AskLevelBackResource.Brush, new Rectangle(x, actualY, renderWidth, renderHeight));
                            }
                            
                            if (drawText)
                            {
                                var textBrush = isBid? this.BidCol.BidTextBrush : this.BidCol.AskTextBrush;
                                gr.DrawString(this._chart.FormattedValueProvider.FormatQuantity(item.Size, Instrument, VolumeAnalysisUtils.DisplayInLots),
                                this.TextFont, textBrush, textRect,
                                (BidCol.ContentAligment == MarketDepthDataRendererContentAligment.Left) ? this.textLeftStringFormat : this.textRightStringFormat);
                            }
                        }

                        if (this.AskCol.Visible)
                        {
                            int x = this.AskCol.Rectangle.X + textIndent;
                            textRect.X = x;
                            textRect.Width = this.AskCol.Rectangle.Width - 2 * textIndent;

                            // Unlike the Bid column, this column scales by Cumulative against the
                            // window's cumulative maximum.
                            int renderWidth = (int)((item.Cumulative / maxCumulativeInWindow) * (this.AskCol.Rectangle.Width - 2 * textIndent));

                            if (this.AskCol.ContentAligment == MarketDepthDataRendererContentAligment.Right)
                            {
                                x = textRect.Right - renderWidth;
                            }

                            if (renderHeight == 1)
                            {
                                gr.DrawLine(isBid? this.AskCol.BidLevelBackResource.Pen : this.AskCol.AskLevelBackResource.Pen, x, actualY, x + renderWidth, actualY);
                            }
                            else
                            {
                                gr.FillRectangle(isBid? this.AskCol.BidLevelBackResource.Brush : this.AskCol.AskLevelBackResource.Brush, new Rectangle(x, actualY, renderWidth, renderHeight));
                            }
                            
                            if (drawText)
                            {
                                var textBrush = isBid? this.AskCol.BidTextBrush : this.AskCol.AskTextBrush;
                                gr.DrawString(this._chart.FormattedValueProvider.FormatQuantity(item.Cumulative, Instrument, VolumeAnalysisUtils.DisplayInLots),
                                this.TextFont, textBrush, textRect, (AskCol.ContentAligment == MarketDepthDataRendererContentAligment.Left) ? this.textLeftStringFormat : this.textRightStringFormat);
                            }
                        }

                        if (this.ClusterCol.Visible)
                        {
                            int x = ClusterCol.Rectangle.X + textIndent;
                            textRect.X = x;
                            textRect.Width = this.ClusterCol.Rectangle.Width - 2 * textIndent;

                            // Scaled against the largest visible Imbalance.
                            int renderWidth = (int)((item.Imbalance / maxImbalanceInWindow) * (this.ClusterCol.Rectangle.Width - 2 * textIndent));

                            if (this.ClusterCol.ContentAligment == MarketDepthDataRendererContentAligment.Right)
                            {
                                x = textRect.Right - renderWidth;
                            }

                            if (renderHeight == 1)
                            {
                                gr.DrawLine(isBid? this.ClusterCol.BidLevelBackResource.Pen : this.ClusterCol.AskLevelBackResource.Pen, x, actualY, x + renderWidth, actualY);
                            }
                            else
                            {
                                gr.FillRectangle(isBid? this.ClusterCol.BidLevelBackResource.Brush : this.ClusterCol.AskLevelBackResource.Brush, new Rectangle(x, actualY, renderWidth, renderHeight));
                            }
                            
                            if (drawText)
                            {
                                var textBrush = isBid? this.ClusterCol.BidTextBrush : this.ClusterCol.AskTextBrush;
                                // Imbalance is shown through the integer formatter, not the
                                // quantity formatter.
                                gr.DrawString(KeysConverter.IntegerToString(item.Imbalance),
                                this.TextFont, textBrush, textRect, (ClusterCol.ContentAligment == MarketDepthDataRendererContentAligment.Left) ? this.textLeftStringFormat : this.textRightStringFormat);
                            }
                        }

                        if (this.CumulativeCol.Visible)
                        {
                            int x = CumulativeCol.Rectangle.X + textIndent;
                            textRect.X = x;
                            textRect.Width = this.CumulativeCol.Rectangle.Width - 2 * textIndent;

                            // Per-row Size bars are drawn on top of the cumulative polygons
                            // painted earlier.
                            int renderWidth = (int)((item.Size / maxSizeInWindow) * (this.CumulativeCol.Rectangle.Width - 2 * textIndent));

                            if (this.CumulativeCol.ContentAligment == MarketDepthDataRendererContentAligment.Right)
                            {
                                x = textRect.Right - renderWidth;
                            }

                            if (renderHeight == 1)
                            {
                                gr.DrawLine(isBid? this.CumulativeCol.BidLevelBackResource.Pen : this.CumulativeCol.AskLevelBackResource.Pen, x, actualY, x + renderWidth, actualY);
                            }
                            else
                            {
                                gr.FillRectangle(isBid? this.CumulativeCol.BidLevelBackResource.Brush : this.CumulativeCol.AskLevelBackResource.Brush, new Rectangle(x, actualY, renderWidth, renderHeight));
                            }
                            
                            if (drawText)
                            {
                                var textBrush = isBid? this.CumulativeCol.BidTextBrush : this.CumulativeCol.AskTextBrush;
                                gr.DrawString(this._chart.FormattedValueProvider.FormatQuantity(item.Size, Instrument, VolumeAnalysisUtils.DisplayInLots),
                                this.TextFont, textBrush, textRect,
                                (CumulativeCol.ContentAligment == MarketDepthDataRendererContentAligment.Left) ? this.textLeftStringFormat : this.textRightStringFormat);
                            }
                        }

                        // Stored so the next row can detect overlap with this one.
                        prevY = actualY;
                    };
                }



            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failing frame leaves the chart running.
                Core.Instance.Loggers.Log(ex);
            }
            finally
            {
                // Always runs, so rows drawn after this renderer are not clipped to this panel.
                gr.SetClip(oldClip);
            }
        }

        /// <summary>
        /// Called from a timer: it lets the provider process its tick, then re-syncs the level
        /// count and tick size. The null checks let missing settings or a missing chart model just
        /// skip those syncs.
        /// </summary>
        public void TickAsync()
        {
            this.MarketDeptDataProvider?.OnAsyncTimer();

            if(OrderFlowRendererSettings != null && this.MarketDeptDataProvider != null &&
               OrderFlowRendererSettings.DOMLevelsCount != MarketDeptDataProvider.Level2Count)
            {
                MarketDeptDataProvider.Populate(OrderFlowRendererSettings.DOMLevelsCount);
            }

            if (this.MarketDeptDataProvider != null
                && this._chart != null
                && this._chart.Model != null
                && this._chart.Model.CurrentSymbolTickSize != this.MarketDeptDataProvider.CustomTickSize)
            {
                MarketDeptDataProvider.CustomTickSize = _chart.Model.CurrentSymbolTickSize;
            };
        }


        #region Context menu management
        /// <summary>
        /// Clicks in the title band get a menu of four checkable column toggles; clicks elsewhere
        /// go to the base menu. A toggle only flips Visible, and the next Draw re-lays out the
        /// columns.
        /// </summary>
        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
            // determine what clicks are static for whole signal
            if (this.columnTitleRectangle.Contains(e.Location))
            {
                var inner = new List<NativeMenuItem> {
                    GenerateColumnNativeMenuItem(this.CumulativeCol),
                    GenerateColumnNativeMenuItem(this.BidCol),
                    GenerateColumnNativeMenuItem(this.AskCol),
                    GenerateColumnNativeMenuItem(this.ClusterCol),
                };

                return new NativeContextMenu() { Items = inner };
            }

            return base.GetContextMenu(e, chart);
        }

        /// <summary>
        /// The lambda captures the column itself. Checked reflects visibility at the moment the
        /// menu is built, and each click flips it.
        /// </summary>
        private static NativeMenuItem GenerateColumnNativeMenuItem(MarketDepthDataRendererColumn columnRenderer)
        {
            return new NativeMenuItem
            {
                Text = columnRenderer.Text,
                ClickType = NativeMenuClickType.Classic,
                IsCheckable = true,
                Checked = columnRenderer.Visible,
                Action = (a) =>
                {
                    columnRenderer.Visible = !columnRenderer.Visible;
                },
            };
        }

        #endregion

        #region Localization

        /// <summary>
        /// Sets the column titles used by both the header and the context menu from each column's
        /// key.
        /// </summary>
        public override void Localize()
        {
            base.Localize();
            this.BidCol.Text = loc._(this.BidCol.Key);
            this.AskCol.Text = loc._(this.AskCol.Key);
            this.ClusterCol.Text = loc._(this.ClusterCol.Key);
            this.CumulativeCol.Text = loc._(this.CumulativeCol.Key);
        }

        /// <summary>
        /// Releases the string formats this renderer created before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            this.textLeftStringFormat.Dispose();
            this.textTitleStringFormat.Dispose();

            base.Dispose();
        }
        #endregion

        #region Mouse Interation
        /// <summary>
        /// Records the pointer on every mouse down. A left click on the panel handle wins over
        /// column borders and starts a panel-width drag from the current PreferredWidth. Otherwise,
        /// a left click on a draggable column border starts a column drag. Both request mouse
        /// capture so moves keep arriving outside the panel, and both return true to consume the
        /// click.
        /// </summary>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (this.Visible == false)
                return base.ProcessMouseDown(e);

            this.widthCacheResizing = e.Location;
            if (e.Button == NativeMouseButtons.Left && columnResizingRectangle.Contains(e.Location))
            {
                this.widthCacheBeforResizing = this.PreferredWidth;
                e.NeedMouseCapture = true;
                this.MouseMovingMode = MarketDepthDataRendererMouseMovingMode.Resizing;
                return true;
            }
            else if (e.Button == NativeMouseButtons.Left)
            {
                foreach (var column in this.ColumnsCollection)
                {
                    // Only a column with a visible column somewhere to its right has a draggable
                    // border, so the last visible column's right edge never starts a drag.
                    if(column.Visible && GetRightRenderedNeighbor(column) != null)
                    {
                        if (column.ResizinRectangle.Contains(e.Location))
                        {
                            this.movingColumn = column;
                            e.NeedMouseCapture = true;
                            this.MouseMovingMode = MarketDepthDataRendererMouseMovingMode.ColumnResing;
                            return true;
                        }
                    }
                }
            }

            return base.ProcessMouseDown(e);
        }

        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            if (this.Visible == false)
                return base.ProcessMouseMove(e);

            if (this.MouseMovingMode == MarketDepthDataRendererMouseMovingMode.Resizing)
            {
                // Dragging left widens the panel. Example: from 200, moving 30 px left gives a
                // diff of -30 and a width of 230; moving 180 px right gives 20, which is clamped
                // to 50. The windows are re-laid out only when the width actually changes.
                int diff = e.Location.X - this.widthCacheResizing.X;
                int newWidth = this.widthCacheBeforResizing - diff;
                newWidth = Math.Max(50, newWidth);
                if (PreferredWidth != newWidth)
                {
                    PreferredWidth = newWidth;
                    this._chart.windowsContainer.LayoutWindows();
                }
                e.NeedRedraw = true;
                return true;
            }
            else if (this.MouseMovingMode == MarketDepthDataRendererMouseMovingMode.ColumnResing)
            {
                // Recomputed on every move, so if the neighbour is hidden meanwhile the drag falls
                // through to the base handler.
                var secondColumn = this.GetRightRenderedNeighbor(this.movingColumn);
                if (secondColumn == null)
                    return base.ProcessMouseMove(e);

                int colMinWidth = 20;
                int firstColLeftEdgeAbs = this.movingColumn.Rectangle.Left;
                int secondColRightEdgeAbs = secondColumn.Rectangle.Right;

                int currentResizingHandlerXPosition = e.Location.X;

                // Clamps the border so both columns keep at least 20 px on screen.
                currentResizingHandlerXPosition = Math.Max(currentResizingHandlerXPosition, firstColLeftEdgeAbs + colMinWidth);
                currentResizingHandlerXPosition = Math.Min(currentResizingHandlerXPosition, secondColRightEdgeAbs - colMinWidth);

                // The pair's combined weight is kept and split by the pointer's position. Example:
                // edges at 100 and 300, pointer at 150, weights 80+80: the left column gets
                // round(50/200*160) = 40 and the right gets 120. Other columns' weights, and so
                // their positions, stay the same.
                int preferedColumnsWidth = this.movingColumn.Width + secondColumn.Width;

                this.movingColumn.Width = (int)Math.Round((currentResizingHandlerXPosition - firstColLeftEdgeAbs) / (1d *(secondColRightEdgeAbs - firstColLeftEdgeAbs))* preferedColumnsWidth);
                secondColumn.Width = preferedColumnsWidth - this.movingColumn.Width;
                
                e.NeedRedraw = true;
                return true;
            }

            return base.ProcessMouseMove(e);
        }

        public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            // Resets drag state on any button release, even when the panel is hidden.
            this.MouseMovingMode = MarketDepthDataRendererMouseMovingMode.None;
            this.widthCacheBeforResizing = 0;
            this.movingColumn = null;

            return base.ProcessMouseUp(e);
        }

        /// <summary>
        /// Shows the split cursor during either drag, and when hovering the panel handle or a
        /// draggable column border, using the same tests as ProcessMouseDown.
        /// </summary>
        internal override NativeCursors GetCursor(ChartMouseNativeEventArgs a)
        {
            if (this.MouseMovingMode == MarketDepthDataRendererMouseMovingMode.Resizing || this.columnResizingRectangle.Contains(a.Location))
            {
                return NativeCursors.VSplit;
            }
            else if (this.MouseMovingMode == MarketDepthDataRendererMouseMovingMode.ColumnResing)
            {
                return NativeCursors.VSplit;
            }
            else
            {
                foreach (var column in this.ColumnsCollection)
                {
                    if (column.Visible && GetRightRenderedNeighbor(column) != null)
                    {
                        if (column.ResizinRectangle.Contains(a.Location))
                        {
                            return NativeCursors.VSplit;
                        }
                    }
                }
                
            }
            return base.GetCursor(a);
        }

        // there is no else one method, check if exists, when we need to dradd to right
        private MarketDepthDataRendererColumn GetRightRenderedNeighbor(MarketDepthDataRendererColumn column)
        {
            if(column == null)
            {
                return null;
            }
            // The neighbour is the first visible column after this one in ColumnsCollection, so
            // hidden columns in between are skipped.
            int index = this.ColumnsCollection.IndexOf(column);

            if(index == -1 && index == this.ColumnsCollection.Count-1)
            {
                return null;
            }
            
            // Returns null when no visible column follows.
            for(int i = index+1; i<this.ColumnsCollection.Count;i++)
            {
                if (this.ColumnsCollection[i].Visible)
                {
                    return this.ColumnsCollection[i];
                }
            }
            
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter appends one group per column, in Cumulative, Bid, Ask, Cluster order, plus
        /// PreferredWidth as a hidden integer so the panel width is saved with the rest.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;

                settings.Add(new SettingItemGroup(KeysConverter.DOMSurfaceColumnCumulativeKey, this.CumulativeCol.Settings));
                settings.Add(new SettingItemGroup(KeysConverter.DOMSurfaceColumnBidKey, this.BidCol.Settings));
                settings.Add(new SettingItemGroup(KeysConverter.DOMSurfaceColumnAskKey, this.AskCol.Settings));
                settings.Add(new SettingItemGroup(KeysConverter.DOMSurfaceColumnClustrerKey, this.ClusterCol.Settings));
                settings.Add(new SettingItemInteger(KeysConverter.DOMSurfaceColumnWidthKey, this.PreferredWidth, 0) { VisibilityMode = VisibilityMode.Hidden });

                return settings;
            }
            set
            {
                // The base settings are applied first. Each column group is applied only when
                // present and holding a settings list, so missing groups leave that column
                // unchanged. Any exception is swallowed and stops the remaining items, so a bad
                // width value does not undo the column settings already applied.
                base.Settings = value;

                try
                {
                    var d = new SettingsHolder(value);

                    if (d.TryGetValue(KeysConverter.DOMSurfaceColumnBidKey, out var sh))
                    {
                        if (sh?.Value is IList<SettingItem> grSettings)
                        {
                            this.BidCol.Settings = grSettings;
                        }
                    }

                    if (d.TryGetValue(KeysConverter.DOMSurfaceColumnAskKey, out sh))
                    {
                        if (sh?.Value is IList<SettingItem> grSettings)
                        {
                            this.AskCol.Settings = grSettings;
                        }
                    }

                    if (d.TryGetValue(KeysConverter.DOMSurfaceColumnClustrerKey, out sh))
                    {
                        if (sh?.Value is IList<SettingItem> grSettings)
                        {
                            this.ClusterCol.Settings = grSettings;
                        }
                    }

                    if (d.TryGetValue(KeysConverter.DOMSurfaceColumnCumulativeKey, out sh))
                    {
                        if (sh?.Value is IList<SettingItem> grSettings)
                        {
                            this.CumulativeCol.Settings = grSettings;
                        }
                    }

                    var item = value.GetItemByName(KeysConverter.DOMSurfaceColumnWidthKey);

                    if (item != null)
                    {
                        this.PreferredWidth = (int)item.Value;
                    }
                }
                catch
                {
                    // Silently catch errors
                }
            }
        }
        #endregion Properties
    }
}
