/*
 * Draws a cluster (footprint) view of a chart's bars: for each visible bar it paints one or two
 * columns of per-price cells coloured from volume analysis values, with text, maximum-level
 * highlights, an optional grid and a thin body stroke. The chart calls Draw with its screen cache.
 * Draw works out the pixel height of one price step, then hands each bar to DrawClusterBar, which
 * picks cell colours through the two GetClusterVolumeBackGroundBrush overloads. In imbalance view
 * an imbalance zones calculator adds shaded zones and per-level imbalance styles. Settings changes
 * and history events only raise flags; Update later turns them into zone rebuilds. OnThemeChanged
 * must run before drawing because it creates the brushes and pens the drawing code uses.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using T = TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using System.Threading.Tasks;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;
using TradingPlatform.PresentationLayer.Plugins.VolumeAnalysis;
using CSharpAPI;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Most colour state is kept twice: a Color for the settings dialog and a brush or pen rebuilt
    /// by each colour setter, so drawing never allocates them per cell. Two brushes are shared and
    /// recoloured in place, clusterBackgroundMultiMode here and the imbalance LevelMultiBrush, so
    /// each value they return has to be used before the next brush lookup.
    /// </summary>
    public class ClusterChartRenderer : ICustomizable, IClusterChartRenderer, IThemeChanged, IVolumeAnalysisRenderer
    {

        #region Static members
        public const string RENDERER_NAME = "Cluster";
        private const string ARG_DATA_SOURCE1_NAME = "DataType1";
        private const string ARG_DATA_SOURCE2_NAME = "DataType2";
        private const int IMBALANCE_ZONES_UPDATE_DELAY_TIMER_PERIOD_MS = -1;
        #endregion //Static members

        #region Fields
        /// <summary>
        /// Raised by settings changes, by a completed calculation, by Reload(false) and on disable;
        /// Update answers it with a full zone recalculation on a background task.
        /// </summary>
        private bool ReloadImbalanceZonesByTimer = false;
        /// <summary>
        /// Raised when history reports new volume analysis or a calculation makes progress; Update
        /// answers it by updating only the newest bars' zones.
        /// </summary>
        private bool ReloadImbalanceZonesByHistory = false;
        /// <summary>
        /// Counts Update calls while a reload flag is pending and throttles the reload: the value
        /// goes 0 to 1 to 2 through two early returns, and on the third call it reads 2, fails the
        /// test and is reset to 0 before the reload runs.
        /// </summary>
        private int ReloadImbalanceZonesTimerPeriodMs = 0;
        private bool visible;
        private Chart chart;
        private ClusterChartRendererDataSourceMode dataSourceMode;
        private ImbalancePOCType imbalancePOCType;
        private const int TextPadding = 5;
        private const string TrimmingText = "...";
        private VolumeAnalysisField dataSource1 = VolumeAnalysisField.Volume;
        private VolumeAnalysisField dataSource2 = VolumeAnalysisField.Volume;
        private ClusterChartRendererBackGround backGround = ClusterChartRendererBackGround.ColoringByVolume;
        private Dictionary<int, Font> fonts = new Dictionary<int, Font>();
        /// <summary>
        /// Shared background brush: GetClusterVolumeBackGroundBrush sets its Color on every call
        /// and returns this same instance, so the caller must fill with it before asking for the
        /// next cell's brush.
        /// </summary>
        private MultiModeBrush clusterBackgroundMultiMode = new MultiModeBrush(Color.Empty, 2.0);
        private Color clusterRegularColor;
        private MultiModeBrush clusterMultiModeBrush;
        private Color clusterMaxTextColor;
        private MultiModeBrush clusterMaxTextMultiModeBrush;
        private Color clusterMaxBackColor;
        private MultiModeBrush clusterMaxBackMultiModeBrush;
        private Color clusterMaxBorderColor;
        private Pen clusterMaxPen;
        private Color clusterColorSchemeDeltaBuySourceColor;
        private Color clusterColorSchemeDeltaSellSourceColor;
        private Color clusterVolumeSchemeSourceColor;
        private Color clusterTradesSchemeSourceColor;
        private 걼.ClusterColoringProvider clusterCustomColorModel;
        private ImbalanceCluster imbalancePropertiesSettings;
        /// <summary>
        /// Built once in the constructor from imbalancePropertiesSettings, so both objects share
        /// one settings instance for the renderer's lifetime.
        /// </summary>
        private readonly 걼.ImbalanceZonesCalculator imbalanceZoneManager;
        /// <summary>
        /// Supplies the reference values used in Custom colouring (GetRebateValue) and is fed the
        /// current history, sessions and time zone by RefreshHistoricalData.
        /// </summary>
        private readonly VolumeAnalysisStatisticsContext _VolumeAnalysisDataSourceManager;
        /// <summary>
        /// Zones are drawn and reloaded only while this is true; the chart switches it with
        /// EnableImbalanceZnManager and DisableImbalanceZnManager.
        /// </summary>
        private bool imbalanceZonesEnabled = false;
        private VolumeProfileHistogramSettings histogramSettings = new VolumeProfileHistogramSettings();
        private VolumeProfileHistogramRenderer histogramRenderer = new VolumeProfileHistogramRenderer();

        /// <summary>
        /// Settings passed to histogramRenderer; DrawClusterBar changes Field, Position,
        /// LabelPosition and other members of it just before each histogram call.
        /// </summary>
        private VolumeProfileHistogramSettings HistogramSettings { get => histogramSettings; set => histogramSettings = value; }
        /// <summary>
        /// Three text layouts made in the constructor: values in the left half are right-aligned,
        /// values in the right half and in single view are left-aligned, and imbalance captions are
        /// centred.
        /// </summary>
        private StringFormat _sfLeftCenter;
        private StringFormat _sfRightCenter;
        private StringFormat _sfCenterCenter;

        private bool drawGrid;
        private Color gridColor;
        private Pen gridPen;
        private int gridWidth = 1;
        public LineStyle gridStyle;
        private Symbol currentSymbol;
        private HistoricalData historicalData;
        #endregion Fields

        #region Properties
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
            }
        }


        internal ImbalancePOCType ImbalancePOCType
        {
            get
            {
                return imbalancePOCType;
            }
            set
            {
                this.imbalancePOCType = value;
            }
        }


        /// <summary>
        /// Falls back to the enum's default when there is no chart or symbol yet; the settings
        /// lists use this to label the volume options.
        /// </summary>
        internal T.SymbolVolumeType SymbolVolumeType
        {
            get
            {
                if (chart != null && chart.Model.Symbol != null)
                {
                    return chart.Model.Symbol.VolumeType;
                }
                else
                {
                    return default(T.SymbolVolumeType);
                }
            }
        }

        public VolumeAnalysisField DataSource1
        {
            get { return this.dataSource1; }
            // Setting a source also pushes it to the custom colouring model and rebuilds the
            // statistics context's source list, so the reference values match what is shown.
            set
            {
                this.dataSource1 = value;
                // The constructor assigns DataSource1 before clusterCustomColorModel is created,
                // so the model can be null here.
                if (clusterCustomColorModel != null)
                {
                    clusterCustomColorModel.DataSource = value;
                }
                Refresh_VolumeAnalysisDataSourceManagerDataSources();
            }
        }

        public VolumeAnalysisField DataSource2
        {
            get { return this.dataSource2; }
            set
            {
                // A None second source cannot feed the right column, so the view drops to Single
                // before the value is stored.
                if (value == VolumeAnalysisField.None)
                {
                    DataSourceMode = ClusterChartRendererDataSourceMode.Single;
                }

                this.dataSource2 = value;
                Refresh_VolumeAnalysisDataSourceManagerDataSources();
            }
        }

        public ClusterChartRendererDataSourceMode DataSourceMode
        {
            get { return this.dataSourceMode; }
            // Imbalance view forces Sell volume in the left column and Buy volume in the right,
            // then recalculates zones at once when history exists and the renderer is visible;
            // every mode change also rebuilds the statistics context's source list.
            set
            {
                this.dataSourceMode = value;
                if (dataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView)
                {
                    DataSource1 = VolumeAnalysisField.SellVolume;
                    DataSource2 = VolumeAnalysisField.BuyVolume;

                    if (chart?.MainCashItemSeries?.CashItem?.historicalData != null && Visible)
                    {
                        imbalanceZoneManager?.Recalculate(chart?.MainCashItemSeries?.CashItem?.historicalData);
                    }
                }

                // Runs after the forced sources are set, so in imbalance view the context receives
                // SellVolume and BuyVolume.
                Refresh_VolumeAnalysisDataSourceManagerDataSources();
            }
        }
        public ClusterChartRendererBackGround BackGround
        {
            get { return this.backGround; }
            // Only Custom colouring reads the statistics context, so its sources are refreshed
            // when entering that mode; DataSource setters keep it current afterwards.
            set
            {
                this.backGround = value;
                if (this.backGround == ClusterChartRendererBackGround.Custom)
                {
                    Refresh_VolumeAnalysisDataSourceManagerDataSources();
                }
            }
        }

        /// <summary>
        /// Controls both the max-level fills and borders and, through
        /// HistogramSettings.HighlightMaxValue, the histogram highlight; the settings setter keeps
        /// the two in step.
        /// </summary>
        public bool HightLightMaxi { get; set; } = true;

        internal Color ClusterRegularColor
        {
            get
            {
                return this.clusterRegularColor;
            }
            // Each colour setter below rebuilds its brush or pen, so assigning the property is the
            // only way to change what gets drawn.
            set
            {
                this.clusterRegularColor = value;
                this.clusterMultiModeBrush = new MultiModeBrush(clusterRegularColor, 2.0);
            }
        }


        internal Color ClusterMaxTextColor
        {
            get
            {
                return this.clusterMaxTextColor;
            }
            set
            {
                this.clusterMaxTextColor = value;
                this.clusterMaxTextMultiModeBrush = new MultiModeBrush(clusterMaxTextColor, 2.0);
            }
        }

        internal Color ClusterMaxBackColor
        {
            get
            {
                return this.clusterMaxBackColor;
            }
            set
            {
                this.clusterMaxBackColor = value;
                this.clusterMaxBackMultiModeBrush = new MultiModeBrush(clusterMaxBackColor, 2.0);
            }
        }

        internal Color ClusterMaxBorderColor
        {
            get
            {
                return this.clusterMaxBorderColor;
            }
            set
            {
                this.clusterMaxBorderColor = value;
                this.clusterMaxPen = new Pen(clusterMaxBorderColor);
            }
        }



        /// <summary>
        /// The four scheme colours have private setters; they change only through OnThemeChanged
        /// and the Settings setter.
        /// </summary>
        internal Color ClusterColorSchemeDeltaBuySourceColor
        {
            get
            {
                return clusterColorSchemeDeltaBuySourceColor;
            }
            private set
            {
                this.clusterColorSchemeDeltaBuySourceColor = value;
            }
        }

        internal Color ClusterColorSchemeDeltaSellSourceColor
        {
            get
            {
                return this.clusterColorSchemeDeltaSellSourceColor;
            }
            private set
            {
                this.clusterColorSchemeDeltaSellSourceColor = value;
            }
        }

        internal Color ClusterVolumeSchemeSourceColor { get => clusterVolumeSchemeSourceColor; private set => clusterVolumeSchemeSourceColor = value; }
        internal Color ClusterTradesSchemeSourceColor { get => clusterTradesSchemeSourceColor; private set => clusterTradesSchemeSourceColor = value; }

        public bool DrawGrid { get => drawGrid; set => drawGrid = value; }
        public Color GridColor
        {
            get { return this.gridColor; }
            set { this.gridColor = value; this.UpdateGridPen(); }
        }
        public LineStyle GridStyle
        {
            get { return this.gridStyle; }
            set { this.gridStyle = value; this.UpdateGridPen(); }
        }
        public int GridWidth
        {
            get { return this.gridWidth; }
            set { this.gridWidth = value; this.UpdateGridPen(); }
        }

        /// <summary>
        /// Builds a fresh pen from the current colour and width, then applies the line style; any
        /// of GridColor, GridStyle or GridWidth calls this, so the pen always reflects all three.
        /// </summary>
        private void UpdateGridPen()
        {
            gridPen = new Pen(gridColor, gridWidth);
            Utils.ProcessPen(gridPen, gridStyle);
        }

        /// <summary>
        /// The symbol is forwarded to the imbalance settings when they exist, so their price-based
        /// options follow the chart's instrument.
        /// </summary>
        public Symbol Instrument { get => currentSymbol; set { currentSymbol = value; if (imbalancePropertiesSettings != null) { imbalancePropertiesSettings.CurrentSymbol = currentSymbol; } } }

        #endregion Properties

        #region Constructor
        /// <summary>
        /// Construction order matters: the statistics context exists before the mode and source
        /// setters call Refresh_VolumeAnalysisDataSourceManagerDataSources, and OnThemeChanged runs
        /// last to create every brush, pen and scheme colour.
        /// </summary>
        public ClusterChartRenderer(Chart chart)
        {
            this.chart = chart;

            // EllipsisCharacter trimming with NoWrap keeps a long value on one line inside its
            // cell and cuts it with an ellipsis instead of letting it spill into the neighbouring
            // column.
            _sfLeftCenter = new StringFormat();
            _sfLeftCenter.Alignment = StringAlignment.Near;
            _sfLeftCenter.LineAlignment = StringAlignment.Center;
            _sfLeftCenter.Trimming = StringTrimming.EllipsisCharacter;
            _sfLeftCenter.FormatFlags = StringFormatFlags.NoWrap;

            _sfRightCenter = new StringFormat();
            _sfRightCenter.Alignment = StringAlignment.Far;
            _sfRightCenter.LineAlignment = StringAlignment.Center;
            _sfRightCenter.Trimming = StringTrimming.EllipsisCharacter;
            _sfRightCenter.FormatFlags = StringFormatFlags.NoWrap;

            _sfCenterCenter = new StringFormat();
            _sfCenterCenter.Alignment = StringAlignment.Center;
            _sfCenterCenter.LineAlignment = StringAlignment.Center;
            _sfCenterCenter.Trimming = StringTrimming.EllipsisCharacter;
            _sfCenterCenter.FormatFlags = StringFormatFlags.NoWrap;

            imbalancePropertiesSettings = new ImbalanceCluster();
            // Any imbalance setting change only raises the timer flag, so several quick edits lead
            // to a single recalculation in Update.
            imbalancePropertiesSettings.SettingsUpdated += OnImbalanceSettingsChanged;
            imbalanceZoneManager = new 걼.ImbalanceZonesCalculator(imbalancePropertiesSettings);
            ImbalancePOCType = ImbalancePOCType.Default;
            // Created before the mode and source properties are set below, because their setters
            // write its DataSources.
            _VolumeAnalysisDataSourceManager = new VolumeAnalysisStatisticsContext() { CalculationMode = VolumeAnalysisCalculationMode.Default };
            HightLightMaxi = true;
            HistogramSettings.HighlightMaxValue = HightLightMaxi;
            HistogramSettings.ShowPOCRay = false;
            // Mode is set before the sources, and DataSource2 is set to Trades after the mode is
            // Single, so a fresh renderer shows Volume in one column with Trades kept for double
            // view.
            DataSourceMode = ClusterChartRendererDataSourceMode.Single;
            BackGround = ClusterChartRendererBackGround.ColoringByVolume;
            DataSource1 = VolumeAnalysisField.Volume;
            DataSource2 = VolumeAnalysisField.Trades;
            clusterCustomColorModel = new 걼.ClusterColoringProvider();
            OnThemeChanged();
        }
        #endregion Constructor

        #region Methods
        #region Internal
        internal void RefreshHistoricalData(bool reload)
        {
            if (chart == null)
            {
                return;
            }

            // Assigning through the property moves the history event subscription from the old
            // series' history to the new one.
            HistoricalData = chart.MainCashItemSeries?.CashItem?.historicalData;
            if (_VolumeAnalysisDataSourceManager != null)
            {
                _VolumeAnalysisDataSourceManager.HistoricalData = chart.MainCashItemSeries?.CashItem?.historicalData;
                _VolumeAnalysisDataSourceManager.SessionContainer = chart.Model?.SessionsContainer;
                // When the chart model gives no time zone, the platform's selected time zone is
                // used for session-based statistics.
                _VolumeAnalysisDataSourceManager.TimeZone = chart.Model?.CurrentTimeZone ?? Core.Instance.TimeUtils.SelectedTimeZone;
            }
        }

        /// <summary>
        /// The old history is unsubscribed before the field is replaced, so a series switch never
        /// leaves a handler on stale history or subscribes twice.
        /// </summary>
        private HistoricalData HistoricalData { get => historicalData; set { Remove_HistoryEventHandlers(); historicalData = value; if (historicalData != null) { IAdd_HistoryEventHandlers(); } } }

        private void IAdd_HistoryEventHandlers()
        {
            if (HistoricalData != null)
            {
                HistoricalData.HistoryItemVolumeAnalysisUpdated += HistoricalData_HistoryItemVolumeAnalysisUpdated;
            }
        }

        private void Remove_HistoryEventHandlers()
        {
            if (HistoricalData != null)
            {
                HistoricalData.HistoryItemVolumeAnalysisUpdated -= HistoricalData_HistoryItemVolumeAnalysisUpdated;
            }
        }

        /// <summary>
        /// Only sets a flag; the zone update happens later in Update, off this event's call path.
        /// </summary>
        private void HistoricalData_HistoryItemVolumeAnalysisUpdated()
        {
            ReloadImbalanceZonesByHistory = true;
        }

        /// <summary>
        /// curX is the x of the last screen entry; the loop walks the cache backwards and steps
        /// curX left by scX for every entry, holes included, so each bar keeps its slot. barW, not
        /// scX, is passed on as the cluster width.
        /// </summary>
        public void Draw(Graphics gr, ChartWindow window, int scX, double curX, int leftBorder, int barW, ChartCashItemSeries cashItemSeries, Pen barUpPen, Pen barDownPen, Pen dojiPen)
        {
            // Volume-based aggregation is not drawn as clusters; a centred warning in the theme's
            // warning colour replaces the whole drawing.
            if (cashItemSeries?.CashItem?.historicalData?.Aggregation is HistoryAggregationVolume)
            {
                gr.DrawString(TradingPlatform.BusinessLayer.loc._(RendererStrings.VolumeAggregationNotSupported()), this.chart.Font, new SolidBrush(ThemeManager.Instance.CurrentTheme.WarningColor), window.ClientRectangle, Utils.StringFormatCenterCenter);
                return;
            }

            double tickSize = this.chart.Model.CurrentSymbolTickSize;

            List<ChartCashItemSeriesCacheScreenData> chartScreenData = cashItemSeries.ChartScreenData;
            Rectangle wClient = window.ClientRectangle;
            int bottom = wClient.Bottom;


            // tickHeight is the pixel height of one price step; 10 is kept when no bar on a
            // relative or log axis gives a usable measure.
            float tickHeight = 10.0f;
            switch (chart.cashItemSeriesSettings.DataType)
            {
                case ChartCashItemSeriesDataType.Relative:
                case ChartCashItemSeriesDataType.Log:
                    // On relative and log axes the step is not constant on screen, so it is
                    // measured from the newest bar, scanning backwards, whose open and close
                    // differ.
                    for (int i = chartScreenData.Count - 1; i >= 0; i--)
                    {
                        if (!chartScreenData[i].Hole && chartScreenData[i].Close != chartScreenData[i].Open)
                        {
                            ChartSeriesDataConverter converter = chart.cashItemSeriesSettings.relativeDataConverter;
                            if (chart.cashItemSeriesSettings.DataType == ChartCashItemSeriesDataType.Log)
                                converter = chart.cashItemSeriesSettings.logDataConverter;
                            // Revert turns axis values back into prices so the body length can be
                            // counted in ticks.
                            var calcClose = converter.Revert(chartScreenData[i].Close);
                            var calcOpen = converter.Revert(chartScreenData[i].Open);

                            // Body length in ticks: with tickSize 0.25, close 101.0 and open 100.0
                            // it gives 4.
                            int candleDiff = (int)Math.Round(Math.Abs(calcClose - calcOpen) / tickSize);
                            int close = (int)window.PointsConverter.GetScreenYFast(chartScreenData[i].Close, bottom);
                            int open = (int)window.PointsConverter.GetScreenYFast(chartScreenData[i].Open, bottom);

                            if (candleDiff > 0)
                            {
                                // Pixel body height divided by the tick count; both are ints, so
                                // the division truncates, e.g. 45 pixels over 4 ticks gives 11.
                                tickHeight = Math.Abs(close - open) / candleDiff;
                                break;
                            }
                        }
                    }
                    break;

                case ChartCashItemSeriesDataType.Absolute:
                    // Absolute axis: one step is tickSize times the custom step, raised to the
                    // symbol's minimum volume analysis tick size when that is set, then multiplied
                    // by the forced aggregation level. Example: 0.25 × 2 = 0.5, raised to 1.0,
                    // times level 2 gives 2.0.
                    double priceStep = tickSize * chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep;
                    if (!double.IsNaN(chart.Model.Symbol.MinVolumeAnalysisTickSize) && priceStep < chart.Model.Symbol.MinVolumeAnalysisTickSize)
                        priceStep = chart.Model.Symbol.MinVolumeAnalysisTickSize;
                    priceStep *= cashItemSeries.VolumeAnalysisForcedAggregationLevel;

                    // A linear axis gives the same pixel span for the step at any price, so the
                    // span from price 1 to 1 + priceStep is used.
                    tickHeight = Math.Abs((float)(window.PointsConverter.GetScreenYFast(priceStep + 1, bottom) - window.PointsConverter.GetScreenYFast(1, bottom)));
                    break;
            }


            // Single view gives one column the full slot; double and imbalance views split it, scX
            // / 2 - 2 per column, e.g. 19 for scX 42, and the font is sized to that column and to
            // one step's height.
            int barSize = this.DataSourceMode == ClusterChartRendererDataSourceMode.Single ? scX : scX / 2 - 2;
            int lineWeight = (int)Math.Round(tickHeight);
            Font fontBar = VolumeAnalysisUtils.GetFontBySize(barSize, lineWeight, false);
            int fontHeight = fontBar.Height;

            CashItem ci = cashItemSeries.CashItem;
            // For one-tick time bars the body strokes are skipped.
            bool syncVolume = ci != null && ci.historicalData.Aggregation.Name == RendererStrings.TimeAggregationName() && ci.historicalData.Period == Period.TICK1;

            // Body strokes are gathered here and drawn only after all clusters, so they appear on
            // top of the cells.
            List<VolumeAnalysisDataCacheBarDeltaBorder> stripePaths = new List<VolumeAnalysisDataCacheBarDeltaBorder>();

            if (DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView)
            {
                // The shared imbalance level brush and the bold imbalance font are renewed each
                // frame before any cell asks for them.
                imbalancePropertiesSettings.LevelMultiBrush = new MultiModeBrush(Color.Empty, 2.0);
                imbalancePropertiesSettings.ImbalanceFont = VolumeAnalysisUtils.GetFontBySize(barSize, lineWeight, true);
                // Zones are drawn first, behind the clusters, and only after the calculator
                // reports a full update.
                if (imbalanceZoneManager.IsFullUpdated && imbalanceZonesEnabled && imbalancePropertiesSettings.ShowImbalanceZones)
                {
                    // The times of the first and last screen entries bound the visible time range
                    // for the zone test below.
                    long firstTime = chartScreenData[0].Time;
                    long lastTime = chartScreenData[chartScreenData.Count - 1].Time;
                    int zonePadding = lineWeight / 2;
                    foreach (BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle zone in imbalanceZoneManager.HistoryZones)
                    {
                        // A zone is drawn only if its price span overlaps the window's visible
                        // price range and its time span overlaps the screen entries.
                        if (!(zone.BottomPrice > window.FmaxFloatY) && !(zone.TopPrice < window.FminFloatY) && zone.RightTime >= firstTime && zone.LeftTime <= lastTime)
                        {
                            DrawZone(gr, window, zone, barW, zonePadding, bottom);
                        }
                    }
                    foreach (BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle zone in imbalanceZoneManager.RealTimeZones)
                    {
                        if (!(zone.BottomPrice > window.FmaxFloatY) && !(zone.TopPrice < window.FminFloatY) && zone.RightTime >= firstTime && zone.LeftTime <= lastTime)
                        {
                            DrawZone(gr, window, zone, barW, zonePadding, bottom);
                        }
                    }
                }
            }

            for (int i = chartScreenData.Count - 1; i >= 0; i--)
            {
                ChartCashItemSeriesCacheScreenData cacheItem = chartScreenData[i];
                // A hole takes a slot but draws nothing.
                if (cacheItem.Hole)
                {
                    curX -= scX;
                    continue;
                }

                // Prices are rounded to the tick size so open and close land on the same grid as
                // the cluster levels.
                var close = Utils.RoundToIncrement(cacheItem.Close, tickSize);
                var open = Utils.RoundToIncrement(cacheItem.Open, tickSize);

                int closeY = (int)window.PointsConverter.GetScreenYFast(close, bottom);
                int openY = (int)window.PointsConverter.GetScreenYFast(open, bottom);

                // Named as they stand: bull means open above close and is stroked with barDownPen;
                // bear means open below close and uses barUpPen; equal draws a one-step doji mark.
                bool bull = open > close, bear = open < close, equal = open == close;

                float x = (float)(curX + leftBorder);

                if (chartScreenData[i].footprintBar != null)
                {
                    // Imbalance data is looked up by the bar's time; outside imbalance view, or
                    // with no cached bar, null is passed and no imbalance styling applies.
                    걼.ImbalanceBarData cci = DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView && imbalanceZoneManager.BarsCache.ContainsKey(chartScreenData[i].Time) ? imbalanceZoneManager.BarsCache[chartScreenData[i].Time] : null;
                    DrawClusterBar(gr, window, barW, tickHeight, x, cacheItem.footprintBar, fontBar, cashItemSeries, cci, close, open, fontHeight);
                }
                if (!syncVolume)
                {
                    //stroke bodies - painting bars
                    float imbalanceEnd = x;
                    // With two columns the stroke sits in the gap between them, half a bar width
                    // to the right.
                    if (this.DataSourceMode != ClusterChartRendererDataSourceMode.Single)
                    {
                        imbalanceEnd += barW / 2;
                    }

                    if (bull)
                    {
                        stripePaths.Add(new VolumeAnalysisDataCacheBarDeltaBorder()
                        {
                            FallenBar = true,
                            x = imbalanceEnd,
                            y = openY,
                            x1 = imbalanceEnd,
                            y1 = closeY
                        });
                    }
                    else if (bear)
                    {
                        stripePaths.Add(new VolumeAnalysisDataCacheBarDeltaBorder()
                        {
                            GownBar = true,
                            x = imbalanceEnd,
                            y = openY,
                            x1 = imbalanceEnd,
                            y1 = closeY
                        });
                    }
                    else if (equal)
                    {
                        // A flat bar has no body, so the mark spans one step centred on the close,
                        // half a step above and below.
                        stripePaths.Add(new VolumeAnalysisDataCacheBarDeltaBorder()
                        {
                            WickBar = true,
                            x = imbalanceEnd,
                            y = closeY - tickHeight / 2f,
                            x1 = imbalanceEnd,
                            y1 = closeY + tickHeight / 2f
                        });
                    }
                }
                // The slot moves left even for bars without footprint data, so later bars stay
                // aligned.
                curX -= scX;
            }
            // Drawn after every cluster so the bodies cover the cell fills.
            foreach (VolumeAnalysisDataCacheBarDeltaBorder stripePath in stripePaths)
            {
                if (stripePath.FallenBar)
                {
                    gr.DrawLine(barDownPen, stripePath.x, stripePath.y, stripePath.x1, stripePath.y1);
                }
                else if (stripePath.GownBar)
                {
                    gr.DrawLine(barUpPen, stripePath.x, stripePath.y, stripePath.x1, stripePath.y1);
                }
                else if (stripePath.WickBar)
                {
                    gr.DrawLine(dojiPen, stripePath.x, stripePath.y, stripePath.x1, stripePath.y1);
                }
            }
        }


        /// <summary>
        /// Parameter scX is the cluster width (Draw passes barW). Per-level screen rows come from
        /// the history's cluster items; each row is filled, highlighted, gridded and labelled
        /// according to the view mode and the background mode.
        /// </summary>
        private void DrawClusterBar(Graphics cluster, ChartWindow window, int scX, float tickheight, float x, BarCacheItem barCacheItem, Font fontBar, ChartCashItemSeries cashItemSeries, 걼.ImbalanceBarData clusterBarCacheItem, double close, double open, int fontHeight)
        {
            int lineWeight = (int)Math.Round(tickheight);
            Rectangle tickWindow = window.ClientRectangle;
            int bottom = tickWindow.Bottom;
            HistogramBarCacheItem histogramBarCacheItem = null;

            VolumeProfileHistogramParameters vpHistogramParameters = new VolumeProfileHistogramParameters()
            {
                VolumeAnalysisData = barCacheItem.VolumeAnalysisData,
                Settings = HistogramSettings
            };
            // Under two pixels per step the rows are too thin to draw one by one, so neighbouring
            // levels are merged into profile rows; the merged value uses the field that matches
            // the background mode.
            bool draw_profile = tickheight < 2;
            if (draw_profile)
            {
                VolumeAnalysisField field = VolumeAnalysisField.Volume;
                if (BackGround == ClusterChartRendererBackGround.ColoringByDelta)
                {
                    field = VolumeAnalysisField.Delta;
                }
                else if (BackGround == ClusterChartRendererBackGround.ColoringByTrades)
                {
                    field = VolumeAnalysisField.Trades;
                }
                else if (BackGround == ClusterChartRendererBackGround.Custom)
                {
                    field = DataSource1;
                }
                histogramBarCacheItem = new HistogramBarCacheItem(field);
            }

            int startPrice = 0;
            // Left text inset grows with font size up to 4 pixels: 9 points gives 3, 12 points
            // gives 4, 5 points gives -1.
            startPrice += Math.Min(4, (int)(fontBar.SizeInPoints - 6));
            // Histogram background draws a volume profile histogram inside the bar before the
            // cells; its max highlight is off in imbalance view and when ImbalancePOCType is 0.
            if (BackGround == ClusterChartRendererBackGround.Histogram)
            {
                HistogramSettings.LabelPosition = LabelPosition.None;
                HistogramSettings.ShowSideLine = false;
                HistogramSettings.HighlightMaxValue = HightLightMaxi && DataSourceMode != ClusterChartRendererDataSourceMode.ImbalanceView && ImbalancePOCType != 0;

                // The histogram gets the matching data converter only on log or relative axes;
                // absolute axes pass null.
                ChartSeriesDataConverter calculator = null;
                if (chart.mainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Log)
                {
                    calculator = chart.mainPriceRenderer.cashSettings.logDataConverter;
                }
                else if (chart.mainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Relative)
                {
                    calculator = chart.mainPriceRenderer.cashSettings.relativeDataConverter;
                }
                if (this.DataSourceMode == ClusterChartRendererDataSourceMode.Single)
                {
                    HistogramSettings.Field = DataSource1;
                    histogramRenderer.DrawVolumeProfileHistogram(new VolumeProfileHistogramParameters[1] { vpHistogramParameters }, barCacheItem.SymbolVolumeType, cluster, window, calculator, new RectangleF(x, 0, scX, window.ClientRectangle.Bottom), chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep, chart.Model.CurrentSymbolTickSize, null, chart.MainCashItemSeries.VolumeAnalysisForcedAggregationLevel, null, false, null, double.MaxValue, double.MinValue);
                }
                else
                {
                    // In two-column mode DataSource1 goes in the left half with Position Right and
                    // DataSource2 in the right half, offset 2 pixels, with Position Left.
                    HistogramSettings.Field = DataSource1;
                    HistogramSettings.Position = HistogramPosition.Right;
                    histogramRenderer.DrawVolumeProfileHistogram(new VolumeProfileHistogramParameters[1] { vpHistogramParameters }, barCacheItem.SymbolVolumeType, cluster, window, calculator, new RectangleF(x, 0, scX / 2 - 1, window.ClientRectangle.Bottom), chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep, chart.Model.CurrentSymbolTickSize, null, chart.MainCashItemSeries.VolumeAnalysisForcedAggregationLevel, null, false, null, double.MaxValue, double.MinValue);

                    HistogramSettings.Field = DataSource2;
                    HistogramSettings.Position = HistogramPosition.Left;
                    histogramRenderer.DrawVolumeProfileHistogram(new VolumeProfileHistogramParameters[1] { vpHistogramParameters }, barCacheItem.SymbolVolumeType, cluster, window, calculator, new RectangleF(x + scX / 2 + 2, 0, scX / 2 - 2, window.ClientRectangle.Bottom), chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep, chart.Model.CurrentSymbolTickSize, null, chart.MainCashItemSeries.VolumeAnalysisForcedAggregationLevel, null, false, null, double.MaxValue, double.MinValue);
                }
            }

            // -1000 keeps the first level far from any real row, so it always opens a profile row.
            int prevY = -1000;
            double prevPrice = double.NaN;
            // Half the bar width, rounded: a 41-pixel bar gives 21.
            int curDrawH = (int)Math.Round(scX / 2d);
            // The histogram above is still drawn for a bar that has no cluster items.
            if (barCacheItem.CluserItems.Count == 0)
            {
                return;
            }

            // Last key of the items; in profile mode a row is also flushed when priceAsKey equals
            // it.
            double lastPrice = barCacheItem.CluserItems.Last().Key;
            // Index of the current level, starting at 0, used to find the first and last levels
            // for imbalance captions.
            int wasDelta = -1;
            // Track the painted vertical extent so the grid frame at the end spans only drawn
            // rows.
            int globalMinYPaint = Int32.MaxValue;
            int globalMaxYPaint = Int32.MinValue;
            foreach (var perItem in barCacheItem.CluserItems)
            {
                wasDelta++;
                bool lastLevel = wasDelta == barCacheItem.CluserItems.Count - 1;
                bool firstLevel = wasDelta == 0;
                double priceAsKey = perItem.Key;
                double price = perItem.Key;
                VolumeAnalysisItem vItem = perItem.Value;
                // priceAsKey becomes the axis value for positioning, while price stays raw for
                // dictionary lookups in the maxima and imbalance caches.
                switch (cashItemSeries.settings.DataType)
                {
                    case ChartCashItemSeriesDataType.Relative:
                        priceAsKey = cashItemSeries.settings.relativeDataConverter.Calculate(priceAsKey);
                        break;
                    case ChartCashItemSeriesDataType.Log:
                        priceAsKey = cashItemSeries.settings.logDataConverter.Calculate(priceAsKey);
                        break;
                }
                // Subtracting half the line weight centres the cell on the price: Y 200 with
                // weight 12 gives a top of 194.
                int curY = (int)Math.Round((float)window.PointsConverter.GetScreenYFast(priceAsKey, bottom) - lineWeight / 2);

                // Skips rows wholly above the window top or below its bottom.
                if (curY + lineWeight >= 0 && curY <= tickWindow.Bottom)
                {
                    // Imbalance data for this price level, or null when none is cached.
                    걼.ImbalancePriceLevel imbalanceZone = clusterBarCacheItem != null && clusterBarCacheItem.PriceLevelCache.ContainsKey(price) ? clusterBarCacheItem.PriceLevelCache[price] : null;
                    if (this.DataSourceMode != ClusterChartRendererDataSourceMode.Single)
                    {
                        // Imbalance captions need bar data, and are drawn only at the first and
                        // last levels of the bar.
                        if (this.DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView && clusterBarCacheItem != null)
                        {
                            // Captions under 20 pixels wide would be unreadable, so text is
                            // skipped but its vertical slot is still reserved.
                            const int minTextWidth = 20;
                            Rectangle rectangle = new Rectangle((int)x, 0, scX, fontHeight);
                            //top
                            if (lastLevel)
                            {
                                // The stack starts two font heights above the level, nudged down
                                // by the padding; each shown caption first moves up one font
                                // height, so captions pile upward in this order: delta change,
                                // high ratio, cluster delta, cluster volume, arrow.
                                int yTop = curY - 2 * fontHeight + TextPadding;

                                //diltaChange
                                if (imbalancePropertiesSettings.ShowDeltaChange)
                                {
                                    yTop -= fontHeight;
                                    if (scX > minTextWidth)
                                    {
                                        string deltaChange = RendererStrings.DeltaChangePrefix() + VolumeAnalysisUtils.GetValueString(clusterBarCacheItem.DeltaChange, VolumeAnalysisField.Delta, barCacheItem.SymbolVolumeType, chart.FormattedValueProvider);
                                        rectangle.Y = yTop;
                                        Brush color = (Brush)clusterMultiModeBrush;
                                        // Positive delta change uses the buy brush, negative the
                                        // sell brush, and zero the regular text brush.
                                        if (clusterBarCacheItem.DeltaChange > 0)
                                        {
                                            color = imbalancePropertiesSettings.BuyDeltaBrush;
                                        }
                                        else if (clusterBarCacheItem.DeltaChange < 0)
                                        {
                                            color = imbalancePropertiesSettings.SellDeltaBrush;
                                        }
                                        cluster.DrawString(deltaChange, fontBar, color, rectangle, _sfCenterCenter);
                                    }
                                }
                                //HighLow
                                if (imbalancePropertiesSettings.ShowHighLowRatio && clusterBarCacheItem.RatioHigh != 0)
                                {
                                    // The high ratio line takes a slot only when the ratio is
                                    // non-zero.
                                    yTop -= fontHeight;
                                    if (scX > minTextWidth)
                                    {
                                        string highLow = $"{RendererStrings.HighRatioPrefix()}{clusterBarCacheItem.RatioHigh}";
                                        rectangle.Y = yTop;
                                        cluster.DrawString(highLow, fontBar, (Brush)clusterMultiModeBrush, rectangle, _sfCenterCenter);
                                    }
                                }
                                //Cluster Delta
                                if (imbalancePropertiesSettings.ShowClusterDelta)
                                {
                                    yTop -= fontHeight;
                                    if (scX > minTextWidth)
                                    {
                                        string deltaClus = RendererStrings.ClusterDeltaPrefix() +
                                                           VolumeAnalysisUtils.GetValueString(
                                                               barCacheItem.VolumeAnalysisData.Total.Delta,
                                                               VolumeAnalysisField.Delta,
                                                               barCacheItem.SymbolVolumeType,
                                                               chart.FormattedValueProvider);
                                        rectangle.Y = yTop;
                                        Brush color = (Brush)clusterMultiModeBrush;
                                        // Same sign rule as the delta change, applied to the bar's
                                        // total delta.
                                        if (barCacheItem.VolumeAnalysisData.Total.Delta > 0)
                                        {
                                            color = imbalancePropertiesSettings.BuyDeltaBrush;
                                        }
                                        else if (barCacheItem.VolumeAnalysisData.Total.Delta < 0)
                                        {
                                            color = imbalancePropertiesSettings.SellDeltaBrush;
                                        }
                                        cluster.DrawString(deltaClus, fontBar, color, rectangle, _sfCenterCenter);
                                    }
                                }
                                //Cluster Volume
                                if (imbalancePropertiesSettings.ShowClusterVolume)
                                {
                                    yTop -= fontHeight;
                                    if (scX > minTextWidth)
                                    {
                                        string volumeClus = RendererStrings.ClusterVolumePrefix() + VolumeAnalysisUtils.GetValueString(barCacheItem.VolumeAnalysisData.Total.Volume, VolumeAnalysisField.Volume, barCacheItem.SymbolVolumeType, chart.FormattedValueProvider);
                                        rectangle.Y = yTop;
                                        cluster.DrawString(volumeClus, fontBar, (Brush)clusterMultiModeBrush, rectangle, _sfCenterCenter);
                                    }
                                }

                                //Divergence
                                if (imbalancePropertiesSettings.ArrowDirection != ArrowDirectionType.None && scX > 5)
                                {
                                    // The arrow needs a bar over 5 pixels wide and is centred at x
                                    // + scX / 2 (integer division).
                                    switch (imbalancePropertiesSettings.ArrowDirection)
                                    {
                                        case ArrowDirectionType.Up:
                                            // Up mode: negative total delta on a bar whose open is
                                            // above close gives the buy arrow, positive delta with
                                            // open below close the sell arrow, anything else a
                                            // neutral mark.
                                            if ((barCacheItem.VolumeAnalysisData.Total.Delta < 0 && open > close))
                                            {
                                                cluster.DrawString(RendererStrings.BuyArrowIcon(), TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10, imbalancePropertiesSettings.BuyDeltaBrush, x + scX / 2, yTop -= fontHeight, Utils.StringFormatCenterCenter);
                                            }
                                            else if ((barCacheItem.VolumeAnalysisData.Total.Delta > 0 && open < close))
                                            {
                                                cluster.DrawString(RendererStrings.SellArrowIcon(), TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10, imbalancePropertiesSettings.SellDeltaBrush, x + scX / 2, yTop -= fontHeight, Utils.StringFormatCenterCenter);
                                            }
                                            else
                                            {
                                                cluster.DrawString(RendererStrings.NeutralArrowIcon(), TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10, (Brush)clusterMultiModeBrush, x + scX / 2, yTop -= fontHeight, Utils.StringFormatCenterCenter);
                                            }
                                            break;
                                        case ArrowDirectionType.Down:
                                            // Down mode mirrors the open/close test and draws
                                            // nothing when neither case matches.
                                            if ((barCacheItem.VolumeAnalysisData.Total.Delta < 0 && open < close))
                                            {
                                                cluster.DrawString(RendererStrings.BuyArrowIcon(), TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10, imbalancePropertiesSettings.BuyDeltaBrush, x + scX / 2, yTop -= fontHeight, Utils.StringFormatCenterCenter);
                                            }
                                            else if ((barCacheItem.VolumeAnalysisData.Total.Delta > 0 && open > close))
                                            {
                                                cluster.DrawString(RendererStrings.SellArrowIcon(), TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10, imbalancePropertiesSettings.SellDeltaBrush, x + scX / 2, yTop -= fontHeight, Utils.StringFormatCenterCenter);
                                            }
                                            break;
                                    }
                                }
                            }


                            //bottom
                            if (firstLevel)
                            {
                                // The low ratio sits under the first level: one step plus two font
                                // heights below its top, less the padding.
                                float yBottom = curY + tickheight + 2 * fontHeight - TextPadding;

                                //HighLow
                                if (imbalancePropertiesSettings.ShowHighLowRatio && clusterBarCacheItem.RatioLow != 0)
                                {
                                    if (scX > minTextWidth)
                                    {
                                        string highLow = $"{RendererStrings.LowRatioPrefix()}{clusterBarCacheItem.RatioLow}";
                                        rectangle.Y = (int)yBottom;
                                        cluster.DrawString(highLow, fontBar, (Brush)clusterMultiModeBrush, rectangle, _sfCenterCenter);
                                    }
                                }
                            }
                        }
                        // Profile rows add each level into the accumulator and draw only when a
                        // row is complete.
                        if (draw_profile)
                        {
                            histogramBarCacheItem.Add(vItem);
                            // A row is flushed when it lies at least 5 pixels from the last
                            // flushed row, or when priceAsKey equals lastPrice; levels 1 pixel
                            // apart merge until the gap reaches 5.
                            if (Math.Abs(prevY - curY) >= 5 || priceAsKey == lastPrice)
                            {
                                var brush1 = GetClusterVolumeBackGroundBrush(barCacheItem, histogramBarCacheItem, price, BackGround, true, imbalanceZone, prevPrice)?.Get(false);
                                if (brush1 != null)
                                {
                                    // Merged rows are TextPadding tall, then one pixel shorter,
                                    // leaving a 1-pixel gap between rows.
                                    Rectangle rectangle = new Rectangle((int)x, curY, scX / 2 - 1, TextPadding);
                                    rectangle.Height -= 1;
                                    cluster.FillRectangle(brush1, rectangle);
                                    // The left column is highlighted from TradesLocalMaxi and the
                                    // right from VolumeLocalMaxi.
                                    if (HightLightMaxi && barCacheItem.TradesLocalMaxi.ContainsKey(price))
                                    {
                                        if (DrawGrid)
                                        {
                                            // With a grid the border is inset: GridWidth 1 gives
                                            // -1/2 = 0, so 2 pixels on each side, keeping it clear
                                            // of the grid lines. Without a grid the width shrinks
                                            // by one because DrawRectangle covers width + 1
                                            // pixels.
                                            rectangle.Inflate(-GridWidth / 2 - 2, -GridWidth / 2 - 2);
                                        }
                                        else
                                        {
                                            rectangle.Width -= 1;
                                        }
                                        cluster.DrawRectangle(clusterMaxPen, rectangle);
                                    }
                                }

                                var brush2 = GetClusterVolumeBackGroundBrush(barCacheItem, histogramBarCacheItem, price, BackGround, false, imbalanceZone, prevPrice)?.Get(false);
                                if (brush2 != null)
                                {
                                    Rectangle rectangle = new Rectangle((int)x + scX / 2 + 2, curY, scX / 2 - 1, TextPadding);
                                    rectangle.Height -= 1;
                                    cluster.FillRectangle(brush2, rectangle);
                                    if (HightLightMaxi && barCacheItem.VolumeLocalMaxi.ContainsKey(price))
                                    {
                                        if (DrawGrid)
                                        {
                                            rectangle.Inflate(-GridWidth / 2 - 2, -GridWidth / 2 - 2);

                                        }
                                        else
                                        {
                                            rectangle.Width -= 1;
                                        }
                                        cluster.DrawRectangle(clusterMaxPen, rectangle);
                                    }
                                }

                                // Clears the accumulator and remembers this row, so the next row's
                                // max test covers prices above prevPrice up to the new price.
                                histogramBarCacheItem.ResetBarValue();
                                prevY = curY;
                                prevPrice = price;
                            }
                        }
                        else
                        {
                            // Full-resolution cells: left column from x, right column from x + scX
                            // / 2 + 2, both curDrawH - 1 wide and one pixel shorter than the step.
                            Rectangle rectangle = new Rectangle((int)x, curY, curDrawH - 1, lineWeight);
                            // A null brush means no colour for this cell, so neither fill nor max
                            // border is drawn.
                            var hui = GetClusterVolumeBackGroundBrush(barCacheItem, vItem, price, BackGround, true, imbalanceZone)?.Get(false);

                            if (hui != null)
                            {
                                rectangle.Height -= 1;

                                cluster.FillRectangle(hui, rectangle);

                                if (HightLightMaxi && barCacheItem.TradesLocalMaxi.ContainsKey(price))
                                {
                                    if (DrawGrid)
                                    {
                                        rectangle.Inflate(-GridWidth / 2 - 2, -GridWidth / 2 - 2);
                                    }
                                    else
                                    {
                                        rectangle.Width -= 1;
                                    }
                                    cluster.DrawRectangle(clusterMaxPen, rectangle);
                                }
                            }
                            Rectangle rectangle3 = new Rectangle((int)x + scX / 2 + 2, curY, curDrawH - 1, lineWeight);
                            var hui3 = GetClusterVolumeBackGroundBrush(barCacheItem, vItem, price, BackGround, false, imbalanceZone)?.Get(false);

                            if (hui3 != null)
                            {
                                rectangle3.Height -= 1;

                                cluster.FillRectangle(hui3, rectangle3);

                                if (HightLightMaxi && barCacheItem.VolumeLocalMaxi.ContainsKey(price))
                                {
                                    if (DrawGrid)
                                    {
                                        rectangle3.Inflate(-GridWidth / 2 - 2, -GridWidth / 2 - 2);
                                    }
                                    else
                                    {
                                        rectangle3.Width -= 1;
                                    }
                                    cluster.DrawRectangle(clusterMaxPen, rectangle3);
                                }
                            }


                        }
                        //grid
                        if (DrawGrid)
                        {
                            // Each visible row adds a horizontal line at its top across the bar
                            // and widens the extent used for the frame drawn after the loop.
                            globalMinYPaint = Math.Min(globalMinYPaint, curY);
                            globalMaxYPaint = Math.Max(globalMaxYPaint, curY + lineWeight);
                            cluster.DrawLine(gridPen, x, curY, x + scX, curY);
                        }
                        //text
                        if (scX >= 39 && lineWeight >= 12)
                        {
                            string text1 = VolumeAnalysisUtils.GetValueString(vItem.GetValue(this.DataSource1), this.DataSource1, barCacheItem.SymbolVolumeType, chart.FormattedValueProvider);
                            // Values are drawn in bold when this level is a buy imbalance on the
                            // left or a sell imbalance on the right.
                            Font boldFont1 = imbalanceZone != null && imbalanceZone.IsBuyImbalance ? imbalancePropertiesSettings.ImbalanceFont : fontBar;
                            var brush1 = GetClusterVolumeBackGroundBrush(barCacheItem, price, true, imbalanceZone).Get(false);
                            // Text needs at least 39 pixels of bar and 12 pixels of step; the left
                            // value is right-aligned in a box 3 pixels narrower than half the bar,
                            // the right value starts 3 pixels past the middle.
                            Rectangle rectangle = new Rectangle((int)x, curY, curDrawH - 3, lineWeight);
                            cluster.DrawString(text1, boldFont1, brush1, rectangle, _sfRightCenter);

                            string text2 = VolumeAnalysisUtils.GetValueString(vItem.GetValue(this.DataSource2), this.DataSource2, barCacheItem.SymbolVolumeType, chart.FormattedValueProvider);
                            Font boldFont2 = imbalanceZone != null && imbalanceZone.IsSellImbalance ? imbalancePropertiesSettings.ImbalanceFont : fontBar;
                            var brush2 = GetClusterVolumeBackGroundBrush(barCacheItem, price, false, imbalanceZone).Get(false);
                            Rectangle rectangle2 = new Rectangle((int)(x + curDrawH + 3), curY, curDrawH - 3, lineWeight);
                            cluster.DrawString(text2, boldFont2, brush2, rectangle2, _sfLeftCenter);
                        }
                    }
                    else
                    {
                        // 0 is the first option of the background list; with it single view draws
                        // text and grid but no fills.
                        if (BackGround != 0)
                        {
                            if (draw_profile)
                            {
                                histogramBarCacheItem.Add(vItem);
                                if (Math.Abs(prevY - curY) >= 5 || priceAsKey == lastPrice)
                                {
                                    var brush1 = GetClusterVolumeBackGroundBrush(barCacheItem, histogramBarCacheItem, price, BackGround, true, imbalanceZone, prevPrice)?.Get(false);
                                    if (brush1 != null)
                                    {
                                        // Single-view cells are inset 2 pixels from the bar's left
                                        // and span the remaining width.
                                        Rectangle rectangle = new Rectangle((int)x + 2, curY, scX - 2, TextPadding);
                                        {
                                            rectangle.Height -= 1;
                                            cluster.FillRectangle(brush1, rectangle);
                                            if (HightLightMaxi && barCacheItem.TradesLocalMaxi.ContainsKey(price))
                                            {
                                                if (DrawGrid)
                                                {
                                                    // Single view insets the max border one pixel less
                                                    // than two-column view: GridWidth 1 gives 1 pixel
                                                    // per side.
                                                    rectangle.Inflate(-GridWidth / 2 - 1, -GridWidth / 2 - 1);
                                                }
                                                else
                                                {
                                                    rectangle.Width -= 1;
                                                }
                                                cluster.DrawRectangle(clusterMaxPen, rectangle);
                                            }
                                        }
                                    }
                                    histogramBarCacheItem.ResetBarValue();
                                    prevY = curY;
                                    prevPrice = price;
                                }
                            }
                            else
                            {
                                // Histogram background reaches here too; its enum has no case in
                                // the colour switch, so only max and imbalance cells get a brush.
                                Rectangle rectangle = new Rectangle((int)x + 2, curY, scX - 2, lineWeight);
                                var brush1 = GetClusterVolumeBackGroundBrush(barCacheItem, vItem, price, BackGround, true, imbalanceZone)?.Get(false);

                                if (brush1 != null)
                                {
                                    rectangle.Height -= 1;

                                    cluster.FillRectangle(brush1, rectangle);

                                    if (HightLightMaxi && barCacheItem.TradesLocalMaxi.ContainsKey(price))
                                    {
                                        if (DrawGrid)
                                        {
                                            rectangle.Inflate(-GridWidth / 2 - 1, -GridWidth / 2 - 1);
                                        }
                                        else
                                        {
                                            rectangle.Width -= 1;
                                        }
                                        cluster.DrawRectangle(clusterMaxPen, rectangle);
                                    }
                                }
                            }
                        }
                        //grid
                        if (DrawGrid)
                        {
                            globalMinYPaint = Math.Min(globalMinYPaint, curY);
                            globalMaxYPaint = Math.Max(globalMaxYPaint, curY + lineWeight);
                            cluster.DrawLine(gridPen, x, curY, x + scX, curY);
                        }
                        //draw text
                        if (scX > 13 && lineWeight >= 12)
                        {
                            string text1 = VolumeAnalysisUtils.GetValueString(vItem.GetValue(this.DataSource1), this.DataSource1, barCacheItem.SymbolVolumeType, chart.FormattedValueProvider);
                            var brush1 = GetClusterVolumeBackGroundBrush(barCacheItem, price, true, imbalanceZone).Get(false);
                            // Single view needs only 13 pixels of bar; the value is left-aligned
                            // after the 2-pixel inset plus startPrice.
                            Rectangle rectangle = new Rectangle((int)(x + 2 + startPrice), curY, scX, lineWeight);
                            cluster.DrawString(text1, fontBar, brush1, rectangle, _sfLeftCenter);
                        }
                    }

                }
            }

            // The extents stay at their start values when no row was visible; then the frame is
            // skipped.
            if (DrawGrid && globalMinYPaint < Int32.MaxValue && globalMaxYPaint > int.MinValue)
            {
                // Frame: left and right verticals plus a bottom line closing the horizontal row
                // lines.
                cluster.DrawLine(gridPen, x, globalMinYPaint, x, globalMaxYPaint);
                cluster.DrawLine(gridPen, x + scX, globalMinYPaint, x + scX, globalMaxYPaint);
                cluster.DrawLine(gridPen, x, globalMaxYPaint, x + scX, globalMaxYPaint);
            }
        }

        /// <summary>
        /// Parameter d is the bar width; the zone starts to the right of its left bar's slot.
        /// </summary>
        private void DrawZone(Graphics gr, ChartWindow window, BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle imbalanceZone, double d, int textPadding, int bottom)
        {
            // Price edges are widened by textPadding, half a step, so the zone covers the full
            // cells of its top and bottom levels.
            int fminY = (int)window.PointsConverter.GetScreenYFast(imbalanceZone.TopPrice, bottom) - textPadding + 1;
            int fmaxY = (int)window.PointsConverter.GetScreenYFast(imbalanceZone.BottomPrice, bottom) + textPadding;

            int leftX = (int)(window.PointsConverter.GetScreenX(imbalanceZone.LeftTime, null) + d + 6);
            // When the left edge is off-screen it is moved 50 pixels past the client left, so no
            // edge shows.
            if (window.ClientRectangle.Left > leftX)
            {
                leftX = window.ClientRectangle.Left - 50;
            }
            // long.MaxValue marks a zone with no right end yet; it is drawn 50 pixels past the
            // client right.
            int rightX = (imbalanceZone.RightTime != long.MaxValue ?
                (int)window.PointsConverter.GetScreenX(imbalanceZone.RightTime, null) + 5 : window.ClientRectangle.Right + 50);

            int w = rightX - leftX;
            int h = fmaxY - fminY;

            // At least 2 pixels tall, so a one-level zone stays visible.
            if (h < 2)
            {
                h = 2;
            }
            // Index -1 has no colour level, so nothing is filled.
            if (imbalanceZone.ImbalanceColoringIndex == -1)
            {
                return;
            }

            SolidBrush indexClusolidBrush;
            // The zone's slice type picks the buy or sell brush of the sorted level at its
            // colouring index.
            if (imbalanceZone.Type == HistoricalItemCandleSlice.HistoricalCandleSliceType.Buy)
            {
                indexClusolidBrush = imbalancePropertiesSettings.SortedImbalanceLevelBrushes[imbalanceZone.ImbalanceColoringIndex].BuyBrush;
            }
            else
            {
                indexClusolidBrush = imbalancePropertiesSettings.SortedImbalanceLevelBrushes[imbalanceZone.ImbalanceColoringIndex].SellBrush;
            }
            gr.FillRectangle(indexClusolidBrush, leftX, fminY, w, h);
        }
        #endregion Internal

        /// <summary>
        /// Expected to run on each chart update; nothing happens while hidden, and pending flags
        /// wait until visible.
        /// </summary>
        internal void Update()
        {
            if (!Visible)
                return;
            // Flags are acted on only with zones enabled and in imbalance view; otherwise they
            // stay set.
            if (imbalanceZonesEnabled && DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView)
            {
                if (ReloadImbalanceZonesByTimer || ReloadImbalanceZonesByHistory)
                {
                    // Throttle: the reload runs on the third call with a flag pending (see
                    // ReloadImbalanceZonesTimerPeriodMs).
                    if (ReloadImbalanceZonesTimerPeriodMs++ < 2)
                    {
                        return;
                    }
                    ReloadImbalanceZonesTimerPeriodMs = 0;

                    // The timer flag wins. When both are set, the full recalculation starts now
                    // and the history flag waits for another three calls.
                    if (ReloadImbalanceZonesByTimer)
                    {
                        ReloadImbalanceZonesByTimer = false;
                        // The full recalculation runs on a background task so the chart thread is
                        // not blocked.
                        Task.Factory.StartNew(IReload_ImbalanceZonesByTimer);
                    }
                    else if (ReloadImbalanceZonesByHistory)
                    {
                        // The history update runs synchronously and touches only the newest bars.
                        ReloadImbalanceZonesByHistory = false;
                        ReloadLastImbalanceZones();
                    }
                }
            }

            // Custom colouring reads reference values from the statistics context, so it is
            // refreshed on every update.
            if (BackGround == ClusterChartRendererBackGround.Custom)
            {
                _VolumeAnalysisDataSourceManager?.Refresh();
            }
        }

        /// <summary>
        /// The context gets DataSource1 alone in single view, or both sources otherwise.
        /// </summary>
        private void Refresh_VolumeAnalysisDataSourceManagerDataSources()
        {
            if (_VolumeAnalysisDataSourceManager == null)
                return;

            List<VolumeAnalysisField> list = new List<VolumeAnalysisField>() { DataSource1 };

            if (DataSourceMode != ClusterChartRendererDataSourceMode.Single)
            {
                list.Add(DataSource2);
            }

            _VolumeAnalysisDataSourceManager.DataSources = list.ToArray();
        }

        /// <summary>
        /// Full zone recalculation: it needs history, imbalance view and visibility, and is reached
        /// from Reload(true) and from the background task in Update.
        /// </summary>
        private void Reload_ImbalanceZones()
        {
            if (chart?.MainCashItemSeries?.CashItem?.historicalData == null)
                return;
            if (DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView && Visible)
                imbalanceZoneManager?.Recalculate(chart.MainCashItemSeries.CashItem.historicalData);
        }
        /// <summary>
        /// Incremental update: it needs imbalance view, visibility, enabled zones and a finished
        /// full update, since it extends the existing results.
        /// </summary>
        private void ReloadLastImbalanceZones()
        {
            if (DataSourceMode != ClusterChartRendererDataSourceMode.ImbalanceView || !Visible)
                return;

            if (!imbalanceZonesEnabled || !imbalanceZoneManager.IsFullUpdated)
                return;

            if (chart?.MainCashItemSeries?.CashItem?.historicalData != null && chart.MainCashItemSeries.CashItem.historicalData.Count > 0)
            {
                // Passes the newest bar (index 0 from the end) and the one before it, or null when
                // the history holds a single bar.
                var history1 = chart.MainCashItemSeries.CashItem.historicalData.Count > 1 ? chart.MainCashItemSeries.CashItem.historicalData[1, T.SeekOriginHistory.End] : null;
                imbalanceZoneManager.Update(chart.MainCashItemSeries.CashItem.historicalData[0, T.SeekOriginHistory.End], history1, false);
            }
        }

        /// <summary>
        /// Text brush for one cell. Order: max-level text brush, Custom colouring text brush,
        /// imbalance top/bottom styles, imbalance level colour, regular text brush. is1Cases
        /// selects the left column.
        /// </summary>
        private MultiModeBrush GetClusterVolumeBackGroundBrush(BarCacheItem clusterBarCacheItem, double price, bool is1Cases, 걼.ImbalancePriceLevel mClusterBarCacheItemDrawing)
        {
            // Exact price lookup: the left column checks TradesLocalMaxi, the right
            // VolumeLocalMaxi.
            bool clusterMax = (is1Cases ? clusterBarCacheItem.TradesLocalMaxi : clusterBarCacheItem.VolumeLocalMaxi).ContainsKey(price);
            if (HightLightMaxi && clusterMax)
            {
                if (clusterMaxTextMultiModeBrush != null)
                {
                    return clusterMaxTextMultiModeBrush;
                }
            }

            // Custom text colour comes from the colouring model, given the level's value and the
            // reference value for that field and bar time.
            if (BackGround == ClusterChartRendererBackGround.Custom)
            {
                VolumeAnalysisField dataSource = is1Cases ? DataSource1 : DataSource2;
                double value = clusterBarCacheItem.VolumeAnalysisData.PriceLevels[price].GetValue(dataSource);
                double rebateValue = GetRebateValue(dataSource, value, clusterBarCacheItem.UtcTimeTicks);
                return clusterCustomColorModel.GetBackBrush(clusterBarCacheItem.UtcTimeTicks, value, rebateValue, 0);

            }

            // Imbalance styling applies only in imbalance view to a level that has imbalance data.
            if (DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView && mClusterBarCacheItemDrawing != null)
            {
                if (mClusterBarCacheItemDrawing.IsTopBottomLevel)
                {
                    if (mClusterBarCacheItemDrawing.IsUnfinished && imbalancePropertiesSettings.ShowUnfinishedLevel)
                    {
                        return imbalancePropertiesSettings.UnfinishedTextStyle;
                    }

                    if (imbalancePropertiesSettings.ShowZeroLevel)
                    {
                        if ((mClusterBarCacheItemDrawing.HasNoBuyVolume && is1Cases) ||
                            (mClusterBarCacheItemDrawing.HasNoSellVolume && !is1Cases))
                        {
                            return imbalancePropertiesSettings.ZeroTextStyle;
                        }
                    }
                }

                // A buy imbalance in the left column takes LeftColor of the level at
                // ImbalanceSellColoringLevelIndex; a sell imbalance in the right column takes
                // RightColor at ImbalanceBuyColoringLevelIndex; -1 falls through to regular text.
                if (mClusterBarCacheItemDrawing.IsBuyImbalance && is1Cases)
                {
                    if (mClusterBarCacheItemDrawing.ImbalanceSellColoringLevelIndex != -1)
                    {
                        // The shared level brush is recoloured and returned, so its colour holds
                        // only until the next call.
                        imbalancePropertiesSettings.LevelMultiBrush.Color = imbalancePropertiesSettings.SortedImbalanceLevels[mClusterBarCacheItemDrawing.ImbalanceSellColoringLevelIndex].LeftColor;
                        return imbalancePropertiesSettings.LevelMultiBrush;
                    }
                }
                else if (mClusterBarCacheItemDrawing.IsSellImbalance && !is1Cases)
                {
                    if (mClusterBarCacheItemDrawing.ImbalanceBuyColoringLevelIndex != -1)
                    {
                        imbalancePropertiesSettings.LevelMultiBrush.Color = imbalancePropertiesSettings.SortedImbalanceLevels[mClusterBarCacheItemDrawing.ImbalanceBuyColoringLevelIndex].RightColor;
                        return imbalancePropertiesSettings.LevelMultiBrush;
                    }
                }
            }

            return clusterMultiModeBrush;
        }

        /// <summary>
        /// Reference value for scaling: a negative delta is compared with the context's minimum for
        /// that time, everything else with its maximum. Delta -30 uses GetMinValue, delta 30 uses
        /// GetMaxValue.
        /// </summary>
        private double GetRebateValue(VolumeAnalysisField field, double value, long utcTimeTicks)
        {
            switch (field)
            {
                case VolumeAnalysisField.Delta when value < 0:
                    return _VolumeAnalysisDataSourceManager.GetMinValue(field, utcTimeTicks);
                default:
                    return _VolumeAnalysisDataSourceManager.GetMaxValue(field, utcTimeTicks);
            }
        }

        /// <summary>
        /// Background brush for a cell or merged profile row. It checks max highlight first, then
        /// takes colour and range from the background mode, then imbalance top/bottom styles, and
        /// returns null when no colour applies.
        /// </summary>
        private MultiModeBrush GetClusterVolumeBackGroundBrush(BarCacheItem clusterBarCacheItem, IVolumeAnalysisItem volumeAnalysisItem, double price, ClusterChartRendererBackGround clusterChartRendererBackGround, bool is1Cases, 걼.ImbalancePriceLevel clusterBarCacheItemDrawing, double priceOfPrevLevel = Double.NaN)
        {
            bool clusterMax = false;
            // A single level checks its exact price; a merged row (priceOfPrevLevel given) counts
            // any maximum in the range above the previous row up to this price. With prevPrice
            // 100.0 and price 100.75, a max at 100.5 matches.
            if (double.IsNaN(priceOfPrevLevel))
            {
                if ((is1Cases ? clusterBarCacheItem.TradesLocalMaxi : clusterBarCacheItem.VolumeLocalMaxi).ContainsKey(price))
                {
                    clusterMax = true;
                }
            }
            else
            {
                foreach (var keyPair in (is1Cases ? clusterBarCacheItem.TradesLocalMaxi : clusterBarCacheItem.VolumeLocalMaxi))
                {
                    if (keyPair.Key > priceOfPrevLevel && keyPair.Key <= price)
                    {
                        clusterMax = true;
                        break;
                    }
                }
            }

            // The max background overrides every other colouring when highlighting is on.
            if (HightLightMaxi && clusterMax)
            {
                if (clusterMaxBackMultiModeBrush != null)
                {
                    return clusterMaxBackMultiModeBrush;
                }
            }
            {
                Color color = Color.Empty;
                double min = 0;
                double max = 0;
                double cur = 0;
                // min, max and cur define where the value falls in the bar's range; Color.Empty
                // means no fill.
                switch (clusterChartRendererBackGround)
                {
                    case ClusterChartRendererBackGround.ColoringByDelta:

                        // Delta is scaled by its magnitude against the bar's extreme of the same
                        // sign: -40 with V1Min -80 gives cur 40, max 80. Zero delta gets no
                        // colour.
                        cur = volumeAnalysisItem.GetValue(VolumeAnalysisField.Delta);
                        bool isPositive = cur >= 0;
                        min = 0;
                        max = isPositive ? clusterBarCacheItem.V1Max : Math.Abs(clusterBarCacheItem.V1Min);
                        if (cur > 0)
                        {
                            color = ClusterColorSchemeDeltaBuySourceColor;
                        }
                        else if (cur < 0)
                        {
                            color = ClusterColorSchemeDeltaSellSourceColor;
                        }
                        if (!isPositive)
                        {
                            cur = Math.Abs(cur);
                        }
                        break;
                    case ClusterChartRendererBackGround.ColoringByVolume:
                        cur = volumeAnalysisItem.GetValue(VolumeAnalysisField.Volume);
                        // Volume and trades both use the V1 range of the bar.
                        min = clusterBarCacheItem.V1Min;
                        max = clusterBarCacheItem.V1Max;
                        color = ClusterVolumeSchemeSourceColor;
                        break;

                    case ClusterChartRendererBackGround.ColoringByTrades:
                        cur = volumeAnalysisItem.GetValue(VolumeAnalysisField.Trades);
                        min = clusterBarCacheItem.V1Min;
                        max = clusterBarCacheItem.V1Max;
                        color = ClusterTradesSchemeSourceColor;
                        break;

                    case ClusterChartRendererBackGround.Custom:
                        var field = is1Cases ? DataSource1 : DataSource2;
                        // Custom uses the V1 range for the left column and V2 for the right, with
                        // the colour from the colouring model.
                        min = is1Cases ? clusterBarCacheItem.V1Min : clusterBarCacheItem.V2Min;
                        max = is1Cases ? clusterBarCacheItem.V1Max : clusterBarCacheItem.V2Max;

                        cur = volumeAnalysisItem.GetValue(field);
                        var rebateValue = GetRebateValue(field, cur, clusterBarCacheItem.UtcTimeTicks);

                        color = clusterCustomColorModel.GetBackColor(clusterBarCacheItem.UtcTimeTicks, cur, rebateValue, 0);

                        // Solid mode sets min, max and cur equal, so the colour is used unchanged
                        // below.
                        if (clusterCustomColorModel.ColoringModeType == CustomColoringMode.Solid)
                        {
                            min = max = cur;
                        }

                        break;
                }

                // Unfinished and zero-volume styles for top and bottom levels override the
                // computed colour, even when that colour is empty.
                if (DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView && clusterBarCacheItemDrawing != null && clusterBarCacheItemDrawing.IsTopBottomLevel)
                {
                    if (clusterBarCacheItemDrawing.IsUnfinished && imbalancePropertiesSettings.ShowUnfinishedLevel)
                    {
                        return imbalancePropertiesSettings.UnfinishedBackStyle;
                    }

                    if (imbalancePropertiesSettings.ShowZeroLevel)
                    {
                        if ((clusterBarCacheItemDrawing.HasNoBuyVolume && is1Cases) ||
                            (clusterBarCacheItemDrawing.HasNoSellVolume && !is1Cases))
                        {
                            return imbalancePropertiesSettings.ZeroBackStyle;
                        }
                    }
                }

                if (color == Color.Empty)
                {
                    return null;
                }

                // Equal min, max and cur takes the base colour as is; otherwise
                // ChartUtils.GetLighterColor adjusts it by the value's place in the range.
                if ((min == max && min == cur))
                {
                    clusterBackgroundMultiMode.Color = color;
                }
                else
                {
                    clusterBackgroundMultiMode.Color = ChartUtils.GetLighterColor(min, max, cur, color, 51);
                }
                return clusterBackgroundMultiMode;
            }
        }



        #region ICustomizable

        /// <summary>
        /// Item values match the background enum: 0 none, 3 delta, 2 trades, 1 volume (its label
        /// depends on the symbol's volume type), 4 histogram, 5 custom. The Settings getter relies
        /// on this order by index.
        /// </summary>
        private List<SelectItem> GetVolumeProfileHighlightTypesList()
        {
            string defGroup = SymbolVolumeType == default(T.SymbolVolumeType) ? T.loc.key(RendererStrings.VolumeColoringKey()) : T.loc.key(RendererStrings.AltVolumeColoringKey());

            return new List<SelectItem>
        {
            new T.SelectItem(T.loc._(RendererStrings.NoneColoring()), 0),
            new T.SelectItem(T.loc._(RendererStrings.DeltaColoring()),
                3),
            new T.SelectItem(T.loc._(RendererStrings.TradesColoring()),
                2),
            new T.SelectItem(T.loc._(defGroup),
                1),
            new T.SelectItem(T.loc._(RendererStrings.HistogramColoring()),
                4),
            new T.SelectItem(T.loc._(RendererStrings.CustomColoring()),
                5)
        };
        }

        /// <summary>
        /// Values 0, 1 and 2 are the single, double and imbalance view modes cast in the Settings
        /// setter.
        /// </summary>
        private List<SelectItem> GetVAColumnsTypesList()
        {
            return new List<T.SelectItem>
        {
            new T.SelectItem(T.loc._(RendererStrings.SingleViewType()),
                0),
            new T.SelectItem(T.loc._(RendererStrings.DoubleViewType()), 1),
            new T.SelectItem(T.loc._(RendererStrings.ImbalanceViewType()),
                2)
        };
        }

        /// <summary>
        /// Gets the settings collection
        /// </summary>
        public virtual IList<SettingItem> Settings
        {
            // Builds a fresh list on each read. Items are grouped by separator groups and shown or
            // hidden through relations on the view type and background selectors.
            get
            {
                List<SettingItem> items = new List<SettingItem>();

                var viewTypes = GetVAColumnsTypesList();

                // The matching items are found by value, so relations refer to the same instances
                // as the selectors.
                SelectItem imbalanceView = viewTypes.FirstOrDefault(a => a.Value.CompareTo((int)ClusterChartRendererDataSourceMode.ImbalanceView) == 0);

                var volumeProfileHighlightTypes = GetVolumeProfileHighlightTypesList();
                SelectItem deltaColoring = volumeProfileHighlightTypes.FirstOrDefault(a => a.Value.CompareTo((int)ClusterChartRendererBackGround.ColoringByDelta) == 0);
                SelectItem volumeColoring = volumeProfileHighlightTypes.FirstOrDefault(a => a.Value.CompareTo((int)ClusterChartRendererBackGround.ColoringByVolume) == 0);
                SelectItem tradesColoring = volumeProfileHighlightTypes.FirstOrDefault(a => a.Value.CompareTo((int)ClusterChartRendererBackGround.ColoringByTrades) == 0);
                SelectItem custom = volumeProfileHighlightTypes.FirstOrDefault(a => a.Value.CompareTo((int)ClusterChartRendererBackGround.Custom) == 0);


                var localizedVolumeAnalysisFieldTypes = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(SymbolVolumeType);

                items.Add(new SettingItemBooleanSwitcher(RendererStrings.VisibleSettingName(), Visible)
                {
                    Text = string.Format(T.loc._(RendererStrings.VisibleSettingFormat()), T.loc._(RendererStrings.RendererTitle()))
                });

                var showingDataSeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 10);
                items.Add(new SettingItemSelectorLocalized(RendererStrings.ViewTypeSettingName(), new T.SelectItem(RendererStrings.SelectedItemText(), (int)DataSourceMode), viewTypes, 0)
                {
                    Text = T.loc._(RendererStrings.ViewTypeText()),
                    SeparatorGroup = showingDataSeparatorGroup
                });
                // The empty relation lists make ChangeDependencyOfSetting1 run whenever the view
                // type changes.
                items.Add(new T.SettingItemSelectorLocalized(RendererStrings.DataSource1SettingName(), new T.SelectItem(RendererStrings.SelectedItemText(), (int)DataSource1), localizedVolumeAnalysisFieldTypes, 0)
                {
                    Text = T.loc._(RendererStrings.DataSource1Text()),
                    SeparatorGroup = showingDataSeparatorGroup,
                    Relation = new T.SettingItemRelation(new Dictionary<string, IEnumerable<object>>
                    {
                {RendererStrings.ViewTypeSettingName(), new List<object>() }
                    }, new T.SettingItemRelationDelegate(ChangeDependencyOfSetting1))
                });
                items.Add(new T.SettingItemSelectorLocalized(RendererStrings.DataSource2SettingName(), new T.SelectItem(RendererStrings.SelectedItemText(), (int)DataSource2), localizedVolumeAnalysisFieldTypes, 0)
                {
                    Text = T.loc._(RendererStrings.DataSource2Text()),
                    SeparatorGroup = showingDataSeparatorGroup,
                    Relation = new T.SettingItemRelation(new Dictionary<string, IEnumerable<object>>
                    {
                {RendererStrings.ViewTypeSettingName(), new List<object>() }
                    }, new T.SettingItemRelationDelegate(ChangeDependencyOfSetting1))
                });

                var chartSeriesDataSettingsSeparatorGroup = new T.SettingItemSeparatorGroup(string.Empty, 20);
                items.Add(new T.SettingItemBoolean(RendererStrings.ForcedAggregationSettingName(), chart.cashItemSeriesSettings.AllowVolumeAnalysisForcedAggregationLevel)
                {
                    Text = T.loc._(RendererStrings.ForcedAggregationText()),
                    SeparatorGroup = chartSeriesDataSettingsSeparatorGroup
                });
                items.Add(new T.SettingItemSelectorLocalized(
              RendererStrings.BackgroundSettingName(),
              new T.SelectItem(RendererStrings.SelectedItemText(), (int)BackGround),
              volumeProfileHighlightTypes, 0)
                {
                    Text = T.loc._(RendererStrings.BackgroundText()),
                    SeparatorGroup = chartSeriesDataSettingsSeparatorGroup
                });

                items.Add(new T.SettingItemColor(RendererStrings.RegularColorSettingName(), ClusterRegularColor)
                {
                    Text = T.loc._(RendererStrings.RegularColorText()),
                    ColorText = T.loc._(RendererStrings.TextColorLabel()),
                    SeparatorGroup = chartSeriesDataSettingsSeparatorGroup
                });
                // Custom colouring settings are split for delta-type and other sources; each set
                // shows only when both its source condition and the Custom background hold.
                SettingItemRelationVisibility deltaRelationVisibility = new SettingItemRelationVisibility(new Dictionary<string, IEnumerable<object>>
            {
                {RendererStrings.DataSource1SettingName(), localizedVolumeAnalysisFieldTypes.Where(a => VolumeAnalysisUtils.DeltaGroup.Contains((VolumeAnalysisField)a.Value)).ToList()},
                {RendererStrings.BackgroundSettingName(), new List<object>{custom}}
            })
                {
                    MultipleRelationCondition = MultipleRelationCondition.And
                };
                SettingItemRelationVisibility nonDeltaRelationVisibility = new SettingItemRelationVisibility(new Dictionary<string, IEnumerable<object>>
            {
                {RendererStrings.DataSource1SettingName(), localizedVolumeAnalysisFieldTypes.Where(a => !VolumeAnalysisUtils.DeltaGroup.Contains((VolumeAnalysisField)a.Value)).ToList()},
                {RendererStrings.BackgroundSettingName(), new List<object>{custom}}
            })
                {
                    MultipleRelationCondition = MultipleRelationCondition.And
                };
                SettingItemRelationVisibility customModeColorvisibilityRelation = new SettingItemRelationVisibility(RendererStrings.BackgroundSettingName(), new object[] { custom });
                // The statistics context and the colouring model add their own items, shown only
                // with Custom background.
                items.AddRange(_VolumeAnalysisDataSourceManager.CreateSettings(customModeColorvisibilityRelation, chartSeriesDataSettingsSeparatorGroup));
                items.AddRange(clusterCustomColorModel.GetSettings(nonDeltaRelationVisibility, deltaRelationVisibility, customModeColorvisibilityRelation, chartSeriesDataSettingsSeparatorGroup));

                // The imbalance settings get groups 25 and 26 and show only in imbalance view; the
                // zone count also needs zones to be switched on.
                imbalancePropertiesSettings.ImbalanceLevelsSeparatorGroup = new T.SettingItemSeparatorGroup(string.Empty, 25);
                imbalancePropertiesSettings.ImbalanceAdditionalSeparatorGroup = new T.SettingItemSeparatorGroup(string.Empty, 26);
                imbalancePropertiesSettings.Relation = new T.SettingItemRelationVisibility(RendererStrings.ViewTypeSettingName(), new object[] { imbalanceView });
                imbalancePropertiesSettings.ZonesCountRelation = new T.SettingItemRelationVisibility(new Dictionary<string, IEnumerable<object>>
                {
                    {RendererStrings.ViewTypeSettingName(), new object[] { imbalanceView }},
                    {RendererStrings.ShowImbalanceZonesSettingName(), new object[] { true }}
                })
                {
                    MultipleRelationCondition = MultipleRelationCondition.And
                };
                items.AddRange(imbalancePropertiesSettings.Settings);

                items.Add(new SettingItemColor(RendererStrings.VolumeColorSettingName(), ClusterVolumeSchemeSourceColor)
                {
                    Text = string.Format(T.loc._(RendererStrings.ColorFormatText()), VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.Volume, SymbolVolumeType)),
                    Relation = new T.SettingItemRelationVisibility(RendererStrings.BackgroundSettingName(), new object[] { volumeColoring }),
                    SeparatorGroup = chartSeriesDataSettingsSeparatorGroup

                });
                items.Add(new SettingItemColor(RendererStrings.TradesColorSettingName(), ClusterTradesSchemeSourceColor)
                {
                    Text = string.Format(T.loc._(RendererStrings.ColorFormatText()), VolumeAnalysisUtils.GetLocalized(VolumeAnalysisField.Trades, SymbolVolumeType)),
                    Relation = new T.SettingItemRelationVisibility(RendererStrings.BackgroundSettingName(), new object[] { tradesColoring }),
                    SeparatorGroup = chartSeriesDataSettingsSeparatorGroup
                });
                items.Add(new SettingItemPairColor(RendererStrings.DeltaColorsSettingName(), new PairColor(ClusterColorSchemeDeltaBuySourceColor, ClusterColorSchemeDeltaSellSourceColor, T.loc._(RendererStrings.BuyColorLabel()), T.loc._(RendererStrings.SellColorLabel())))
                {
                    Text = T.loc._(RendererStrings.DeltaColorsText()),
                    Relation = new T.SettingItemRelationVisibility(RendererStrings.BackgroundSettingName(), new object[] { deltaColoring }),
                    SeparatorGroup = chartSeriesDataSettingsSeparatorGroup
                });

                var highLightZone = new SettingItemSeparatorGroup(string.Empty, 30);
                items.Add(new T.SettingItemBoolean(RendererStrings.HighlightMaxSettingName(), HightLightMaxi)
                {
                    Text = T.loc._(RendererStrings.HighlightMaxText()),
                    SeparatorGroup = highLightZone
                });
                items.Add(new T.SettingItemPairColor(RendererStrings.MaxColorsSettingName(),
                    new PairColor(ClusterMaxTextColor, ClusterMaxBackColor, T.loc._(RendererStrings.TextColorLabel()), T.loc._(RendererStrings.BackColorLabel())))
                {
                    Text = T.loc._(RendererStrings.MaxColorsText()),
                    SeparatorGroup = highLightZone
                });
                items.Add(new SettingItemColor(RendererStrings.MaxBorderSettingName(), ClusterMaxBorderColor)
                {
                    Text = T.loc._(RendererStrings.MaxBorderText()),
                    SeparatorGroup = highLightZone
                });

                // The POC type item's visibility and enabled state are set by
                // ChangeDependencyOfSetting when either of the two named items changes.
                items.Add(new T.SettingItemSelectorLocalized(RendererStrings.PocTypeSettingName(), new T.SelectItem(RendererStrings.SelectedItemText(), (int)ImbalancePOCType), new List<SelectItem>
            {
                new SelectItem(RendererStrings.PocTypeFirstOption(), 0),
                new SelectItem(RendererStrings.PocTypeSecondOption(), 1)
            }, 0)
                {
                    Text = T.loc._(RendererStrings.PocTypeText()),

                    SeparatorGroup = highLightZone,
                    Relation = new T.SettingItemRelation(new Dictionary<string, IEnumerable<object>>
                {
                    {RendererStrings.MaxColorsSettingName(), new List<object>()},
                    {RendererStrings.ViewTypeSettingName(), new List<object>()}
                    }, new T.SettingItemRelationDelegate(ChangeDependencyOfSetting))
                });

                // Several histogram settings are hidden by name because the cluster takes those
                // values from its own items.
                IList<T.SettingItem> histogramSettingItems = HistogramSettings.GetLocalizedSettings(SymbolVolumeType);
                var sdT = new T.SettingsHolder(histogramSettingItems);
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName1(), out var t)) { t.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName2(), out var t1)) { t1.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName3(), out var t2)) { t2.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName4(), out var k2)) { k2.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName5(), out var k3)) { k3.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName6(), out var k4)) { k4.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.MaxColorsSettingName(), out var k5)) { k5.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName7(), out var k6)) { k6.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName8(), out var k7)) { k7.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName9(), out var k8)) { k8.VisibilityMode = VisibilityMode.Hidden; };
                if (sdT.TryGetValue(RendererStrings.HistogramHiddenSettingName10(), out var k9)) { k9.VisibilityMode = VisibilityMode.Hidden; };
                // The trades and delta histogram colours follow ChangeRelationOfCluser; every
                // other histogram item shows only when the background item at index 4 (Histogram)
                // is selected.
                foreach (var item in histogramSettingItems)
                {
                    if (item.Name.Equals(RendererStrings.TradesHistogramColorSettingName()) ||
                        item.Name.Equals(RendererStrings.DeltaHistogramColorsSettingName()))
                    {
                        item.Relation =
                        new SettingItemRelation(
                        new Dictionary<string, IEnumerable<object>>()
                        {
                            {RendererStrings.BackgroundSettingName(), new List<object>()},

                            {RendererStrings.ViewTypeSettingName(), new List<object>()}

                        }, ChangeRelationOfCluser);
                        continue;
                    }

                    item.Relation = new SettingItemRelationVisibility(RendererStrings.BackgroundSettingName(), new object[] { volumeProfileHighlightTypes[4] });
                }
                items.AddRange(histogramSettingItems);

                SettingItemSeparatorGroup gridSeparatorGroup = new T.SettingItemSeparatorGroup(string.Empty, 50);
                // Sort index 110 places the grid options after the other groups.
                items.Add(new SettingItemLineOptions(RendererStrings.GridSettingName(), new T.Utils.LineOptions
                {
                    Color = GridColor,
                    LineStyle = GridStyle,
                    Width = GridWidth,
                    WithCheckBox = true,
                    Enabled = DrawGrid
                }, 0)
                {
                    Text = T.loc._(RendererStrings.GridText()),
                    SortIndex = 110,
                    SeparatorGroup = gridSeparatorGroup
                });

                return items;
            }
            set
            {
                // Each value is applied only when present, so partial lists leave other state
                // unchanged.
                SettingsHolder mSettingsHolder = new SettingsHolder(value);
                // View type comes first; the DataSource items read next replace the sources that
                // imbalance view assigns.
                if (mSettingsHolder.TryGetValue(RendererStrings.ViewTypeSettingName(), out SettingItem item1))
                {
                    DataSourceMode = (ClusterChartRendererDataSourceMode)(int)((SelectItem)item1.Value).Value;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.DataSource1SettingName(), out SettingItem item2))
                {
                    DataSource1 = (VolumeAnalysisField)(int)((SelectItem)item2.Value).Value;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.DataSource2SettingName(), out SettingItem item3))
                {
                    DataSource2 = (VolumeAnalysisField)(int)((SelectItem)item3.Value).Value;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.BackgroundSettingName(), out SettingItem item4))
                {
                    BackGround = (ClusterChartRendererBackGround)(int)((SelectItem)item4.Value).Value;
                }
                // A checkbox on the max colours item, read after this, can override HightLightMaxi
                // again.
                if (mSettingsHolder.TryGetValue(RendererStrings.HighlightMaxSettingName(), out SettingItem item5))
                {
                    HightLightMaxi = (bool)item5.Value;
                    HistogramSettings.HighlightMaxValue = HightLightMaxi;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.PocTypeSettingName(), out SettingItem item6))
                {
                    ImbalancePOCType = (ImbalancePOCType)(int)((SelectItem)item6.Value).Value;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.RegularColorSettingName(), out SettingItem item7))
                {
                    ClusterRegularColor = (Color)item7.Value;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.MaxColorsSettingName(), out SettingItem item8))
                {
                    PairColor pc1 = (PairColor)item8.Value;

                    ClusterMaxTextColor = pc1.Color1;
                    ClusterMaxBackColor = pc1.Color2;

                    if (item8 is SettingItemPairColor settingItemPairColorCluster && settingItemPairColorCluster.WithCheckBox)
                        HightLightMaxi = settingItemPairColorCluster.Checked;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.MaxBorderSettingName(), out SettingItem item9))
                {
                    ClusterMaxBorderColor = (Color)item9.Value;
                }
                // Both the histogram colour items and the cluster colour items write the same
                // scheme colours; the later item in this order wins.
                if (mSettingsHolder.TryGetValue(RendererStrings.VolumeHistogramColorSettingName(), out SettingItem item10))
                {
                    ClusterVolumeSchemeSourceColor = (Color)item10.Value;
                }

                if (mSettingsHolder.TryGetValue(RendererStrings.TradesHistogramColorSettingName(), out SettingItem item11))
                {
                    ClusterTradesSchemeSourceColor = (Color)item11.Value;
                }

                if (mSettingsHolder.TryGetValue(RendererStrings.DeltaHistogramColorsSettingName(), out SettingItem item12))
                {
                    PairColor pc1 = (PairColor)item12.Value;
                    HistogramSettings.PositiveColor = pc1.Color1;
                    HistogramSettings.NegativeColor = pc1.Color2;
                    ClusterColorSchemeDeltaBuySourceColor = pc1.Color1;
                    ClusterColorSchemeDeltaSellSourceColor = pc1.Color2;
                }

                if (mSettingsHolder.TryGetValue(RendererStrings.VolumeColorSettingName(), out SettingItem item14))
                {
                    ClusterVolumeSchemeSourceColor = (Color)item14.Value;


                    HistogramSettings.VolumeColor = (Color)item14.Value;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.TradesColorSettingName(), out SettingItem item15))
                {
                    ClusterTradesSchemeSourceColor = (Color)item15.Value;
                    HistogramSettings.TradeColor = (Color)item15.Value;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.DeltaColorsSettingName(), out SettingItem item16))
                {
                    PairColor pc1 = (PairColor)item16.Value;

                    ClusterColorSchemeDeltaBuySourceColor = pc1.Color1;
                    ClusterColorSchemeDeltaSellSourceColor = pc1.Color2;
                    HistogramSettings.PositiveColor = pc1.Color1;
                    HistogramSettings.NegativeColor = pc1.Color2;
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.GridSettingName(), out SettingItem item17))
                {
                    LineOptions options = (LineOptions)item17.Value;
                    GridColor = options.Color;
                    GridStyle = options.LineStyle;
                    GridWidth = options.Width;
                    DrawGrid = options.Enabled;
                }
                // The full list goes to each nested object, which picks out its own items.
                HistogramSettings.Settings = value;
                clusterCustomColorModel.Settings = value;
                imbalancePropertiesSettings.Settings = value;
                _VolumeAnalysisDataSourceManager.Settings = value;
                // Visibility changes go through a chart command.
                if (mSettingsHolder.TryGetValue(RendererStrings.VisibleSettingName(), out SettingItem item21))
                {
                    chart.CommandProcessor.ExecuteCommand(
                        new SetClusterVisibilityChartCommand(chart, (bool)item21.Value));
                }
                if (mSettingsHolder.TryGetValue(RendererStrings.ForcedAggregationSettingName(), out SettingItem item20))
                {
                    chart.cashItemSeriesSettings.AllowVolumeAnalysisForcedAggregationLevel = (bool)item20.Value;
                }
            }
        }
        /// <summary>
        /// Runs the POC item's visibility and enabled state from the renderer's applied mode and
        /// highlight flag; it always returns false and logs any exception.
        /// </summary>
        private bool ChangeDependencyOfSetting(T.SettingItemRelationParameters param)
        {
            bool updateControl = false;
            try
            {
                if (param.ChangedItem is SettingItemPairColor)
                {
                    param.DependentItem.Enabled = HightLightMaxi;
                }
                param.DependentItem.Visible = DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView;
            }
            catch (Exception exc)
            {
                Core.Instance.Loggers.Log(exc);
            }
            return updateControl;
        }
        /// <summary>
        /// Puts the dropdown back to the renderer's applied source. DataSource1 is disabled in
        /// imbalance view; DataSource2 is enabled only in double view.
        /// </summary>
        private bool ChangeDependencyOfSetting1(T.SettingItemRelationParameters param)
        {
            bool updateControl = false;
            try
            {
                if (param.DependentItem.Name == RendererStrings.DataSource1SettingName())
                {
                    param.DependentItem.Value = new T.SelectItem(RendererStrings.SelectedItemText(), (int)DataSource1);
                    param.DependentItem.Enabled = !(DataSourceMode == ClusterChartRendererDataSourceMode.ImbalanceView);
                }
                else if (param.DependentItem.Name == RendererStrings.DataSource2SettingName())
                {
                    param.DependentItem.Value = new T.SelectItem(RendererStrings.SelectedItemText(), (int)DataSource2);
                    param.DependentItem.Enabled = (DataSourceMode != ClusterChartRendererDataSourceMode.ImbalanceView &&
                                                   this.dataSourceMode != ClusterChartRendererDataSourceMode.Single);
                }
                param.DependentItem.Update();
            }
            catch (Exception exc)
            {
                Core.Instance.Loggers.Log(exc);
            }
            return updateControl;
        }

        /// <summary>
        /// Only sets the flag; Update turns it into a throttled background recalculation.
        /// </summary>
        private void OnImbalanceSettingsChanged()
        {
            ReloadImbalanceZonesByTimer = true;
        }

        private void IReload_ImbalanceZonesByTimer()
        {
            Reload_ImbalanceZones();
        }

        /// <summary>
        /// The cluster draws the main series' volume analysis, which the renderers set calculates;
        /// a reload rebuilds the imbalance zones from it (at once when forced, otherwise on the
        /// next updates).
        /// </summary>
        public void Reload(bool forceReload)
        {
            // A forced reload recalculates synchronously on the calling thread; otherwise it waits
            // for Update's throttle.
            if (forceReload)
                Reload_ImbalanceZones();
            else
                ReloadImbalanceZonesByTimer = true;
        }

        /// <summary>
        /// Drops the zones built so far.
        /// </summary>
        public void CancelLoading()
        {
            Reset_ImbalanceZoneCash();
        }

        /// <summary>
        /// More bars have their volume analysis: the newest zones are rebuilt on the next update.
        /// </summary>
        internal void OnCalculationProgress()
        {
            ReloadImbalanceZonesByHistory = true;
        }

        /// <summary>
        /// The whole history has its volume analysis: all zones are rebuilt.
        /// </summary>
        internal void OnCalculationCompleted()
        {
            ReloadImbalanceZonesByTimer = true;
        }


        /// <summary>
        /// The trades and delta histogram colour items show only with the Histogram background
        /// outside imbalance view; always returns false.
        /// </summary>
        private bool ChangeRelationOfCluser(T.SettingItemRelationParameters param)
        {
            bool updateControl = false;
            try
            {
                param.DependentItem.Visible = BackGround == ClusterChartRendererBackGround.Histogram &&
                                              DataSourceMode != ClusterChartRendererDataSourceMode.ImbalanceView;
                param.DependentItem.Update();
            }
            catch (Exception exc)
            {
                Core.Instance.Loggers.Log(exc);
            }
            return updateControl;
        }

        /// <summary>
        /// Nested objects update first; the property setters below then rebuild every brush and
        /// pen. The constructor calls this so the brushes exist before the first Draw.
        /// </summary>
        public void OnThemeChanged()
        {
            HistogramSettings?.OnThemeChanged();
            clusterCustomColorModel?.OnThemeChanged();
            imbalancePropertiesSettings?.OnThemeChanged();
            // Scheme colours use alpha 50 and the max background alpha 127, so fills stay
            // translucent over the chart.
            ClusterColorSchemeDeltaBuySourceColor = Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.SuccessColor);
            ClusterColorSchemeDeltaSellSourceColor = Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.DangerColor);
            ClusterVolumeSchemeSourceColor = ThemeManager.Instance.CurrentTheme.AccentColor;
            ClusterTradesSchemeSourceColor = Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.WarningColor);

            ClusterRegularColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            ClusterMaxTextColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            ClusterMaxBackColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.WarningColor);
            ClusterMaxBorderColor = ThemeManager.Instance.CurrentTheme.WarningColor;
            GridColor = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
        }
        #endregion
        internal void EnableImbalanceZnManager()
        {
            imbalanceZonesEnabled = true;
        }

        internal void DisableImbalanceZnManager()
        {
            // Clears zones only on a real enabled-to-disabled change; the raised timer flag waits,
            // since Update skips it until zones are enabled again.
            if (imbalanceZonesEnabled)
            {
                imbalanceZoneManager?.Clear();
            }
            imbalanceZonesEnabled = false;
            ReloadImbalanceZonesByTimer = true;
        }

        /// <summary>
        /// Drops the calculator's results; they stay empty until the next reload.
        /// </summary>
        internal void Reset_ImbalanceZoneCash()
        {
            imbalanceZoneManager?.Clear();
        }
        #endregion Methods
    }
}
