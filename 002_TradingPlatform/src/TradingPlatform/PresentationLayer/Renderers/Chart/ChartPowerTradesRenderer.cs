/*
 * Draws power trade zones over a chart's main price series and keeps them current as new data
 * arrives. LoadAreas cancels any earlier load, empties the zone list and starts a background Load
 * that requests PowerTrades-aggregated history from the first chart bar, using the preset
 * settings. Each history item becomes a PowerTradesArea, and the same history object then delivers
 * live items through NewHistoryItem. The areas list is locked on every add, clear and snapshot,
 * because the loader writes it while Draw reads it. Draw paints only after a load has finished,
 * maps each zone's time and price range to screen coordinates, and labels the zone under the
 * mouse; clicks and HighlightArea pick the selected zone by its left time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.History.Aggregations;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.PowerTrades;
using TradingPlatform.BusinessLayer.Utils.Sounds;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// It starts hidden, so no symbol subscription is made until Visible is set to true.
    /// </summary>
    public class ChartPowerTradesRenderer : ChartBaseRenderer, IChartPowerTradesRenderer, IInstrumentableRenderer
    {
        #region Constants

        private const int SLOW_TO_DEFAULT_ZOOM = 1;
        private const int SLOW_TO_FIT_ZOOM = 1;

        #endregion Constants

        #region Events

        /// <summary>
        /// Raised after each zone is appended, on whichever thread processed the item; for
        /// historical items that is the background load task.
        /// </summary>
        public event Action<PowerTradesArea> OnNewAreaAdded
        {
            add => onNewAreaAdded += value;
            remove => onNewAreaAdded -= value;
        }

        /// <summary>
        /// Carries the LeftTime of the clicked zone; HighlightArea matches zones by the same value.
        /// </summary>
        public event Action<DateTime> OnAreaSelected
        {
            add => onAreaSelected += value;
            remove => onAreaSelected -= value;
        }

        /// <summary>
        /// Raised every time the zone list is emptied, which happens before each reload, on
        /// ClearPowerTrades and on Dispose.
        /// </summary>
        public event Action OnClearAll
        {
            add => onClearAll += value;
            remove => onClearAll -= value;
        }

        #endregion Events

        #region Properties

        #region Power Trades

        public IPowerTradesRendererPresetSettingsSet GeneralSettings
        {
            get => generalSettings;
            private set => generalSettings = value;
        }

        public Symbol Instrument
        {
            get => instrument;
            // While visible, the NewLevel2 subscription moves from the old symbol to the new one
            // before the field changes. While hidden, only the field is stored, and the Visible
            // setter subscribes later. Zones are not reloaded here.
            set
            {
                if (Visible)
                {
                    UnsubscribeFromSymbol(instrument);
                    SubscribeFromSymbol(value);
                }

                instrument = value;
            }
        }

        public bool UseCustomTickSize
        {
            get => useCustomTickSize;
            set => useCustomTickSize = value;
        }

        /// <summary>
        /// Load passes this to the aggregation, or null when IsNanOrDefault reports it; Load does
        /// not read UseCustomTickSize.
        /// </summary>
        public double CustomTickSize
        {
            get => customTickSize;
            set => customTickSize = value;
        }

        private bool IsRendererAlive => Visible && Instrument != null;

        /// <summary>
        /// Set true only at the end of a load that was neither cancelled nor failed, and cleared at
        /// the start of each load and on every clear. While it is false, Draw paints nothing, and
        /// incoming items skip the level2 ratio and the alert sound.
        /// </summary>
        internal bool IsLoadedSuccessfully { get; private set; }

        /// <summary>
        /// True only while the task is actually Running; a queued or finished task reports false.
        /// </summary>
        public bool IsLoading => chartSeriesLoadTask is { Status: TaskStatus.Running };

        #endregion Power Trades

        #endregion Properties

        #region Fields

        #region Public

        public static readonly string RENDERER_NAME = loc.key("Power Trades");

        #endregion Public

        #region Areas

        /// <summary>
        /// Written by the loader and by live history events and read while drawing, so every access
        /// goes through lock(areas).
        /// </summary>
        private readonly List<PowerTradesArea> areas = new();

        #endregion Areas

        #region Private

        #region Power Trades

        private IPowerTradesRendererPresetSettingsSet generalSettings;

        private Action<PowerTradesArea> onNewAreaAdded;

        private Action<DateTime> onAreaSelected;

        private Action onClearAll;

        private Symbol instrument;

        private bool useCustomTickSize;

        private double customTickSize;

        #endregion Power Trades

        private Chart chart;

        /// <summary>
        /// Recomputed on every draw; it is the zone a click selects.
        /// </summary>
        private PowerTradesArea hoveredArea;

        /// <summary>
        /// The single zone currently marked IsSelected, by a click or by HighlightArea.
        /// </summary>
        private PowerTradesArea highlightArea;

        /// <summary>
        /// Replaced right after each cancel in UnbindHistoryItems, so the next load gets a token
        /// that has not been cancelled.
        /// </summary>
        private CancellationTokenSource cts;

        private Task chartSeriesLoadTask;

        private Font itemsFont;

        private Brush labelsCornersBrush;

        private readonly StringFormat labelsCenteredFont;

        /// <summary>
        /// Refreshed from the depth of market just before each live item is processed, and read by
        /// that item's ratio.
        /// </summary>
        private Level2Item[] bestAsks;

        private Level2Item[] bestBids;

        /// <summary>
        /// Kept after a successful load so live items keep arriving; UnbindHistoryItems detaches
        /// and disposes it.
        /// </summary>
        private HistoricalData livePowerTradesHistoryItems;

        #endregion Private

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Hooks model and settings change handlers, which Dispose removes. The final Visible =
        /// false runs the override, which only unsubscribes and does nothing while Instrument is
        /// null.
        /// </summary>
        public ChartPowerTradesRenderer(
            Chart chart,
            IPowerTradesRendererPresetSettingsSet settingsSet)
        {
            this.chart = chart;
            cts = new CancellationTokenSource();

            GeneralSettings = settingsSet;

            this.chart.Model.ModelItemChanged += OnModelItemChanged;

            GeneralSettings.OnPowerTradesCalculationSettingsChanged += OnPowerTradesCalculationSettingsChanged;

            bestAsks = Array.Empty<Level2Item>();
            bestBids = Array.Empty<Level2Item>();
            itemsFont = Resources.Fonts.UbuntuRegular12;

            labelsCenteredFont = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center,
            };

            Visible = false;
        }

        #endregion Constructors

        /// <summary>
        /// A settings change reloads the zones only when the renderer is visible and has an
        /// instrument.
        /// </summary>
        private void OnPowerTradesCalculationSettingsChanged()
        {
            if (IsRendererAlive)
            {
                LoadAreas();
            }
        }

        #region Properties

        #region Public

        public override bool StoreSettingsManually => true;

        public override bool Visible
        {
            get => base.Visible;
            set
            {
                // The base value is set first, so IsRendererAlive already reflects the new state.
                // This setter neither loads nor clears zones.
                base.Visible = value;

                if (value)
                {
                    SubscribeFromSymbol(Instrument);
                }
                else
                {
                    UnsubscribeFromSymbol(Instrument);
                }
            }
        }

        #endregion Public

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Draw returns early unless the renderer is alive, a load has completed and the chart has
        /// bars on screen. Clipping to the window rectangle cuts zones that extend past its edges.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!IsRendererAlive)
            {
                return;
            }

            if (!IsLoadedSuccessfully)
            {
                return;
            }

            if (chart.MainCashItemSeries.ChartScreenData.Count == 0)
            {
                return;
            }

            gr.SetClip(window.ClientRectangle);

            DrawPowerTradesAreas(gr, window);

            gr.ResetClip();
        }

        /// <summary>
        /// Returns false without handling when no zone is hovered. Otherwise it deselects the
        /// previous zone, selects the hovered one, raises OnAreaSelected with its LeftTime, and
        /// defers to the base for the result.
        /// </summary>
        public override bool ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            if (hoveredArea == null)
            {
                return false;
            }

            if (highlightArea != null)
            {
                highlightArea.IsSelected = false;
            }

            highlightArea = hoveredArea;
            highlightArea.IsSelected = true;

            onAreaSelected?.Invoke(highlightArea.Data.LeftTime);

            return base.ProcessMouseClick(e);
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // This brush fills the hover label background; it is only assigned here.
            labelsCornersBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        }

        public override void Dispose()
        {
            // Stops the loader and live feed, empties the list (raising OnClearAll), then detaches
            // the settings, symbol and model handlers, guarding the settings and model against
            // null.
            UnbindHistoryItems();
            ClearPowerTradesAreas();

            if (GeneralSettings != null)
            {
                GeneralSettings.OnPowerTradesCalculationSettingsChanged -= OnPowerTradesCalculationSettingsChanged;
            }

            UnsubscribeFromSymbol(Instrument);

            if (chart?.Model != null)
            {
                chart.Model.ModelItemChanged -= OnModelItemChanged;
            }

            base.Dispose();
        }

        #endregion Public methods

        #region Internal methods

        /// <summary>
        /// Returns at once, because loading runs on a task. If the main series has no bars, it
        /// stops after clearing and leaves an empty, unloaded renderer.
        /// </summary>
        internal void LoadAreas(bool reloadPowerTrades = false)
        {
            UnbindHistoryItems();
            ClearPowerTradesAreas();

            if (chart.MainCashItemSeries == null || chart.MainCashItemSeries.Count == 0)
            {
                return;
            }

            // The token is read before the task starts, so this load sees the cancel of its own
            // source even after cts has been replaced.
            var token = cts.Token;
            chartSeriesLoadTask = Task.Factory.StartNew(() => Load(token), token);
        }

        #region Loading

        private void Load(CancellationToken token)
        {
            IsLoadedSuccessfully = false;

            try
            {
                // History starts at the first bar of the chart's main series, so the zones cover
                // the whole loaded chart range.
                var start = chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.Begin].TimeLeft;
                // The symbol is copied to a local so the request uses one instrument even if the
                // property changes meanwhile.
                var cacheSymbol = Instrument;

                var historyItems = cacheSymbol.GetHistory(new HistoryRequestParameters
                {
                    Aggregation = new HistoryAggregationPowerTrades(new HistoryAggregationPowerTradesParameters
                    {
                        TimeInterval = GeneralSettings.TimeInterval,
                        MinTradeVolume = GeneralSettings.MinTradeVolume,
                        MaxTradeVolume = GeneralSettings.MaxTradeVolume,
                        MinZoneHeight = GeneralSettings.MinZoneHeight,
                        MaxZoneHeight = GeneralSettings.MaxZoneHeight,
                        DeltaFilter = GeneralSettings.DeltaFilter,
                        BasisRatioFilter = GeneralSettings.BasisRatioFilter,
                        TotalVolume = GeneralSettings.TotalVolume,
                        BasisVolumeInterval = GeneralSettings.BasisVolumeInterval,
                        CustomTickSize = CustomTickSize.IsNanOrDefault() ? null : CustomTickSize
                    }),
                    FromTime = start,
                    CancellationToken = token,
                    HistoryType = HistoryType.PowerTrades,
                    Period = Period.TICK1
                });

                // Cancellation is checked before each item. Historical items are replayed while
                // IsLoadedSuccessfully is false, so they get no level2 ratio and play no sound.
                for (int i = 0; i < historyItems.Count; i++)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    var item = historyItems[i, SeekOriginHistory.Begin];
                    ProcessPowerTradesHistoryItem(item);
                }

                // A cancelled load disposes its history and never binds it, so the flag stays
                // false.
                if (token.IsCancellationRequested)
                {
                    historyItems.Dispose();
                    return;
                }

                // The live handler is attached only after the historical replay, and the flag is
                // set last, so only items that arrive later are treated as live.
                livePowerTradesHistoryItems = historyItems;
                livePowerTradesHistoryItems.NewHistoryItem += OnNewHistoryItem;

                IsLoadedSuccessfully = true;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the flag stays false, so Draw shows nothing
                // until a later load succeeds.
                Core.Instance.Loggers.Log(ex, $"TradingPlatform.PresentationLayer.Plugins - Power Trades - {nameof(Load)}", LoggingLevel.Error);
            }
        }

        private void OnNewHistoryItem(object sender, HistoryEventArgs e)
        {
            ProcessPowerTradesHistoryItem(e.HistoryItem);
        }

        private void ProcessPowerTradesHistoryItem(IHistoryItem item)
        {
            // Items that are not power trade items are ignored.
            if (item is not IPowerTradesHistoryItem powerTradesHistoryItem)
            {
                return;
            }

            var data = new PowerTradesArea(powerTradesHistoryItem);

            if (IsLoadedSuccessfully)
            {
                FillBestAvailableItems();

                // A positive delta is compared with the ask side; zero or a negative delta uses
                // the bid side.
                var bestSizeItems = data.Data.Delta > 0 ? bestAsks : bestBids;

                // For example, Cumulative 150 against ask sizes summing to 600 gives 25.
                data.Leve2RatioPercent = GetLevel2RatioPercent(bestSizeItems, data.Data.Cumulative);

                if (GeneralSettings.AllowPlayAlertSound)
                {
                    PlayAlertSound();
                }
            }

            // Zones are appended in the order items arrive, which Draw relies on when it stops
            // early.
            lock (areas)
            {
                areas.Add(data);
            }

            onNewAreaAdded?.Invoke(data);
        }

        /// <summary>
        /// Drops the zones of a hidden renderer: a running load is cancelled, the live feed is
        /// detached and the list emptied.
        /// </summary>
        internal void ClearPowerTrades()
        {
            UnbindHistoryItems();
            ClearPowerTradesAreas();
        }

        /// <summary>
        /// Cancels any running load and replaces the token source, then detaches and disposes the
        /// live history, so no further live items reach the list.
        /// </summary>
        internal void UnbindHistoryItems()
        {
            cts?.Cancel();
            cts = new CancellationTokenSource();

            if (livePowerTradesHistoryItems is not null)
            {
                livePowerTradesHistoryItems.NewHistoryItem -= OnNewHistoryItem;
                livePowerTradesHistoryItems.Dispose();
                livePowerTradesHistoryItems = null;
            }
        }

        /// <summary>
        /// Only empties the list, resets the loaded flag and notifies subscribers; loading and live
        /// feeds are left to UnbindHistoryItems.
        /// </summary>
        private void ClearPowerTradesAreas()
        {
            lock (areas)
            {
                areas.Clear();
            }

            IsLoadedSuccessfully = false;

            onClearAll?.Invoke();
        }

        #endregion Loading

        #region DrawPowerTradesAreas

        /// <summary>
        /// Draws each zone from a snapshot, records its screen bounds, picks the hovered zone, and
        /// then labels that zone.
        /// </summary>
        private void DrawPowerTradesAreas(Graphics gr, ChartWindow window)
        {
            var firstScreenBar = chart.MainCashItemSeries.ChartScreenData.First();
            var lastScreenBar = chart.MainCashItemSeries.ChartScreenData.Last();

            // Cleared first so that a zone which has left the screen cannot stay hovered.
            hoveredArea = null;

            PowerTradesArea[] areasSnapshot;

            // The copy is taken under the lock, so drawing never iterates the list while another
            // thread adds to it.
            lock (areas)
            {
                areasSnapshot = areas.ToArray();
            }

            foreach (var area in areasSnapshot)
            {
                if (area == null)
                {
                    continue;
                }

                // Bounds are reset first, so zones skipped this frame keep empty bounds rather
                // than last frame's.
                area.bounds = RectangleF.Empty;

                // A zone is skipped only when both its ends lie before the first visible bar.
                if (area.Data.LeftTime.Ticks < firstScreenBar.Time)
                {
                    if (area.Data.RightTime.Ticks < firstScreenBar.Time)
                    {
                        continue;
                    }
                }

                // A zone wholly past the last visible bar ends the loop, since later zones are
                // assumed not to start earlier. This applies only when that bar's
                // BaseIntervalIndex is not -1.
                if (area.Data.LeftTime.Ticks > lastScreenBar.Time)
                {
                    if (area.Data.RightTime.Ticks > lastScreenBar.Time && lastScreenBar.BaseIntervalIndex != -1)
                    {
                        break;
                    }
                }

                var timeLeft = area.Data.LeftTime.Ticks;
                var timeRight = area.Data.RightTime.Ticks;

                // On non-tick charts, both ends snap to the start time of the bar that contains
                // them, so the edges line up with bar columns.
                if (chart.MainCashItemSeries.CashItem.historicalData.Period != Period.TICK1)
                {
                    var intervalLeft = (int)chart.MainCashItemSeries.FindIntervalExactly(area.Data.LeftTime.Ticks);
                    var intervalRight = (int)chart.MainCashItemSeries.FindIntervalExactly(area.Data.RightTime.Ticks);

                    timeLeft = chart.MainCashItemSeries.FindTimeExactly(intervalLeft);
                    timeRight = chart.MainCashItemSeries.FindTimeExactly(intervalRight);
                }

                // Prices are converted the same way as the main price series, so zones line up on
                // relative or log scales.
                var maxScreenPrice = ApplySettings(chart.mainPriceRenderer.cashSettings, area.Data.MaxPrice);
                var minScreenPrice = ApplySettings(chart.mainPriceRenderer.cashSettings, area.Data.MinPrice);

                var x1 = (float)window.PointsConverter.GetScreenX(timeLeft);

                // BarsWidth is added so the zone covers the whole right bar.
                var x2 = (float)window.PointsConverter.GetScreenX(timeRight) + chart.BarsWidth;

                var y1 = (float)window.PointsConverter.GetScreenY(maxScreenPrice);
                var y2 = (float)window.PointsConverter.GetScreenY(minScreenPrice);
                // At least one pixel high, so a zone with equal min and max prices still shows.
                var height = Math.Max(1, y2 - y1);

                area.SetBounds(x1, y1, x2 - x1, height);

                (var borderStyle, var backgroundBrush) = GeneralSettings.ActiveColoringMode.GetStyle(area);

                gr.DrawRectangle(borderStyle, area.bounds.X, area.bounds.Y,
                    area.bounds.Width, area.bounds.Height);

                gr.FillRectangle(backgroundBrush, area.bounds);

                // When zones overlap, the last one in the list under the mouse becomes the hovered
                // zone.
                if (chart.lastMouseMoveArgs != null && IsPointInsideRendererArea(area, chart.lastMouseMoveArgs.Location))
                {
                    hoveredArea = area;
                }
            }

            if (hoveredArea != null && Instrument != null)
            {
                var dataString = $"Q: {Instrument.FormatQuantity(hoveredArea.Data.Cumulative)}\n" +
                             $"Δ: {hoveredArea.Data.DeltaPercent}%\n";

                // The basis ratio line appears only when the value is not NaN, and the level2 line
                // only when IsNanOrDefault does not report it.
                if (!double.IsNaN(hoveredArea.Data.BasisRatioPercent))
                {
                    dataString += $"BR: {hoveredArea.Data.BasisRatioPercent}%\n";
                }

                if (!hoveredArea.Leve2RatioPercent.IsNanOrDefault())
                {
                    dataString += $"L2: {hoveredArea.Leve2RatioPercent}%";
                }

                var textSize = gr.MeasureString(dataString, itemsFont);

                // The label centres on the visible part of the zone. For example, bounds from -20
                // to 80 in a window from 0 to 500 give startX 0, endX 80 and labelX 40.
                var startX = hoveredArea.bounds.Left < window.ClientRectangle.Left ? window.ClientRectangle.Left : hoveredArea.bounds.Left;
                var endX = hoveredArea.bounds.Right > window.ClientRectangle.Right ? window.ClientRectangle.Right : hoveredArea.bounds.Right;
                var labelX = startX + (endX - startX) / 2;

                var labelY = 0f;

                // The label centres on the top edge when that edge is on screen, otherwise on the
                // bottom edge. If the zone covers the window top and bottom, labelY stays 0 and no
                // label is drawn.
                if (hoveredArea.bounds.Top > window.ClientRectangle.Top)
                {
                    labelY = hoveredArea.bounds.Top - textSize.Height / 2;
                }
                else if (hoveredArea.bounds.Bottom < window.ClientRectangle.Bottom)
                {
                    labelY = hoveredArea.bounds.Bottom + textSize.Height / 2;
                }
                else if (labelY == 0)
                {
                    return;
                }

                (var borderStyle, var backgroundBrush) = GeneralSettings.ActiveColoringMode.GetStyle(hoveredArea);

                var bounds = new Rectangle
                    (((int)(labelX - textSize.Width / 2)), ((int)(labelY - textSize.Height / 2)),
                        ((int)textSize.Width), (int)textSize.Height);

                // The label uses the zone's border colour for its text, drawn over a rounded
                // background.
                gr.FillPath(labelsCornersBrush, RoundedRect(bounds, 4));

                gr.DrawString(dataString, itemsFont, borderStyle.Brush, labelX, labelY, labelsCenteredFont);
            }
        }

        #endregion DrawPowerTradesAreas

        #region Level2

        /// <summary>
        /// Returns Cumulative as a percent of the summed level2 sizes, rounded to 2 decimals. It
        /// returns NaN without an instrument, or when IsNanOrDefault reports the sum.
        /// </summary>
        private double GetLevel2RatioPercent(IEnumerable<Level2Item> bestSizeItems, double powerTradeQuantity)
        {
            if (Instrument == null)
            {
                return double.NaN;
            }

            var level2Quantity = bestSizeItems.Sum(l => l.Size);

            if (!level2Quantity.IsNanOrDefault())
            {
                return Math.Round((powerTradeQuantity / level2Quantity) * 100, 2);
            }

            return double.NaN;
        }

        /// <summary>
        /// Returns the difference between the two summed sizes as a percent of the smaller one. For
        /// example, 300 and 200 give (100 / 200) * 100 = 50.
        /// </summary>
        private double GetLevel2RatioPercent(IEnumerable<Level2Item> bestSizeItems, IEnumerable<Level2Item> bestCumulativeSizeItems)
        {
            var bidSize = bestCumulativeSizeItems.Sum(l => l.Size);
            var askSize = bestSizeItems.Sum(l => l.Size);

            var minSize = Math.Min(bidSize, askSize);

            return Math.Round((bidSize - askSize) / minSize * 100, 2);
        }

        #endregion Level2

        #region Subscribe and Unsubscribe

        private void OnNewLevel2(Symbol instrument, Level2Quote quote, DOMQuote dom)
        {
        }

        private void OnNewLast(Symbol instrument, Last data)
        {
        }

        #endregion Subscribe and Unsubscribe

        /// <summary>
        /// Always clears the previous selection first, so the default DateTime leaves no zone
        /// selected. Otherwise it selects the first zone whose LeftTime equals dt.
        /// </summary>
        public void HighlightArea(DateTime dt)
        {
            if (areas == null)
            {
                return;
            }

            if (highlightArea != null)
            {
                highlightArea.IsSelected = false;
            }

            if (dt == default(DateTime))
            {
                return;
            }

            PowerTradesArea[] areasSnapshot;

            lock (areas)
            {
                areasSnapshot = areas.ToArray();
            }

            foreach (var area in areasSnapshot)
            {
                if (area == null)
                {
                    continue;
                }

                if (area.Data.LeftTime.Equals(dt))
                {
                    area.IsSelected = true;
                    highlightArea = area;

                    return;
                }
            }
        }

        /// <summary>
        /// Only CustomTickSize changes matter here. It copies both values from the chart model and
        /// reloads when visible.
        /// </summary>
        private void OnModelItemChanged(MvcModelItemBase<ModelDataType> item)
        {
            if (item.ItemType == ModelDataType.CustomTickSize)
            {
                UseCustomTickSize = chart.Model.UseCustomTickSize;
                CustomTickSize = chart.Model.CustomTickSize;

                if (Visible)
                {
                    LoadAreas();
                }
            }
        }

        private void SubscribeFromSymbol(Symbol symbol)
        {
            // A null symbol is ignored, which lets the Visible setter run before any instrument is
            // set.
            if (symbol == null)
            {
                return;
            }

            symbol.NewLevel2 += OnNewLevel2;
        }

        private void UnsubscribeFromSymbol(Symbol symbol)
        {
            if (symbol == null)
            {
                return;
            }

            symbol.NewLevel2 -= OnNewLevel2;
        }

        /// <summary>
        /// Maps a price onto the series scale with the relative or log converter; for any other
        /// data type, or null settings, it returns the price unchanged.
        /// </summary>
        private double ApplySettings(ChartCashItemSeriesSettings settings, double value)
        {
            if (settings == null)
            {
                return value;
            }

            switch (settings.DataType)
            {
                case ChartCashItemSeriesDataType.Relative:
                    return settings.relativeDataConverter.Calculate(value);

                case ChartCashItemSeriesDataType.Log:
                    return settings.logDataConverter.Calculate(value);
            }

            return value;
        }

        /// <summary>
        /// Allows one pixel of slack on every side, so one-pixel zones can still be hovered.
        /// </summary>
        private bool IsPointInsideRendererArea(PowerTradesArea area, Point point)
        {
            if (point.X < area.bounds.Left - 1 || point.X > area.bounds.Right + 1)
            {
                return false;
            }

            if (point.Y > area.bounds.Bottom + 1 || point.Y < area.bounds.Top - 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a path with corner arcs in boxes twice the radius wide; a radius of 0 yields a
        /// plain rectangle.
        /// </summary>
        public GraphicsPath RoundedRect(Rectangle bounds, int radius)
        {
            int diameter = radius * 2;
            var size = new Size(diameter, diameter);
            var arc = new Rectangle(bounds.Location, size);
            var path = new GraphicsPath();

            if (radius == 0)
            {
                path.AddRectangle(bounds);

                return path;
            }

            // top left arc  
            path.AddArc(arc, 180, 100);

            // top right arc  
            arc.X = bounds.Right - diameter;
            path.AddArc(arc, 270, 100);

            // bottom right arc  
            arc.Y = bounds.Bottom - diameter;
            path.AddArc(arc, 0, 100);

            // bottom left arc 
            arc.X = bounds.Left;
            path.AddArc(arc, 90, 100);

            path.CloseFigure();

            return path;
        }

        private void PlayAlertSound()
        {
            // Sent once for each live item while AllowPlayAlertSound is set.
            Application.Instance.SendCommand(new ApplicationCommandPlaySound { SoundName = Sound.DefaultAlert });
        }

        private void FillBestAvailableItems()
        {
            // Reads raw, unaggregated levels, up to Level2LevelsCount per side.
            var depthOfMarket = Instrument.DepthOfMarket.GetDepthOfMarketAggregatedCollections(new GetDepthOfMarketParameters
            {
                GetLevel2ItemsParameters = new GetLevel2ItemsParameters
                {
                    AggregateMethod = AggregateMethod.None,
                    LevelsCount = GeneralSettings.Level2LevelsCount
                }
            });

            bestAsks = depthOfMarket.Asks;
            bestBids = depthOfMarket.Bids;
        }

        #endregion Internal methods
    }
}
