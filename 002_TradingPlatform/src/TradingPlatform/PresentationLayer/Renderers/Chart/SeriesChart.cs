namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Native;
    using TradingPlatform.PresentationLayer.Plugins;

    /// <summary>
    /// Chart of one numeric series drawn by index (the account performance chart): windows in a
    /// SeriesChartWindowContainer with a scroller and zoom buttons, a number scale along X, a
    /// crosshair, and the renderers a subclass adds in InitDrawingRenderers. The series reaches
    /// every renderer through SetSerie.
    /// </summary>
    public class SeriesChart : ChartBase, IScrollableChart, ISeriesZoomableChart, ICrosshairable
    {
        #region Fields

        protected SeriesChartWindowContainer windowsContainer;

        protected ChartWindow mainWindow;

        protected ChartNumberScaleRendererSettings scaleSettings;

        /// <summary>
        /// The number scale along X, drawn in the container's scroller strip (it is the
        /// container's scroller), hidden until the subclass shows the scroller.
        /// </summary>
        protected SeriesChartXScaleRenderer xscale;

        protected ChartPriceAutoScaleRenderer autoscaleRenderer;

        protected EvnorixDiagramCrossHairRenderer crosshair;

        /// <summary>
        /// The last mouse event over the chart (a NativeMouseEventArgs); null once the mouse left.
        /// </summary>
        protected object MouseEventArgsLocal;

        private ChartBaseSeries diagramSeries;

        private SolidBrush clearBrush;

        private SeriesChartZoomingType zoomingType;

        #endregion Fields

        /// <summary>
        /// Builds the windows (InitWindows), then the drawing renderers (InitDrawingRenderers),
        /// then points the main window at the series through PointsCoverterFactory; the series
        /// itself is handed to the renderers by SetSerie, which the subclass calls when its scales
        /// are ready.
        /// </summary>
        public SeriesChart(IRenderingNativeControl native, ChartBaseSeries series)
            : base(native)
        {
            this.scaleSettings = new ChartNumberScaleRendererSettings();
            this.InitWindows();
            this.InitDrawingRenderers();
            this.mainWindow.PointsConverter = this.PointsCoverterFactory(series);
            this.OnThemeChanged();
        }

        #region Properties

        public ChartWindow MainWindow => this.mainWindow;

        /// <summary>
        /// The series the chart shows; null until SetSerie.
        /// </summary>
        protected ChartBaseSeries DiagramSeries => this.diagramSeries;

        public SeriesChartZoomingType ZoomingType
        {
            get => this.zoomingType;
            set => this.zoomingType = value;
        }

        public Point? LastMousePosition => (this.MouseEventArgsLocal as NativeMouseEventArgs)?.Location;

        public override bool HasCorrectData => this.diagramSeries != null && this.diagramSeries.Count > 0 && this.diagramSeries.Length > 0;

        public TradingPlatform.BusinessLayer.TimeZone CurrentTimeZone => Core.Instance.TimeUtils.SelectedTimeZone;

        public ChartNumberScaleRendererSettings priceScaleRendererSettings => this.scaleSettings;

        public ChartBaseScaleRendererSettings timeScaleRendererSettings => this.scaleSettings;

        public Rectangle TimeScaleRect => this.xscale?.Rectangle ?? Rectangle.Empty;

        #endregion Properties

        #region Factories

        /// <summary>
        /// The container the windows are laid out in.
        /// </summary>
        protected virtual SeriesChartWindowContainer WindowContainerFactory()
        {
            return new SeriesChartWindowContainer();
        }

        protected virtual ChartWindow ChartWindowFactory(ChartPriceScaleRenderer priceScaleRenderer, ChartToolRenderer toolsRenderer)
        {
            return new ChartWindow(priceScaleRenderer, null);
        }

        protected virtual IPointsConverter PointsCoverterFactory(ISeries series)
        {
            return new PointsCoverterI1IsRight(this.mainWindow, series);
        }

        protected virtual IChartScaler ScalerFactory(ISeries series)
        {
            return new ChartScalerY(series);
        }

        protected virtual ChartNumberHorizontalScaleRenderer TimeRendererFactory(ChartNumberScaleRendererSettings settings)
        {
            return new ChartNumberHorizontalDiscreteScaleRenderer(settings);
        }

        protected virtual EvnorixDiagramCrossHairRenderer CrossHairFactory(ICrosshairable chart)
        {
            return new EvnorixDiagramCumulativePLCrossHairRenderer(chart);
        }

        #endregion Factories

        #region Initialization

        /// <summary>
        /// The container with the main window, its zoom buttons and its scroller, which is the X
        /// scale (both hidden until the subclass shows them), the autoscale renderer and the
        /// crosshair. Runs from the constructor, before the subclass's constructor body.
        /// </summary>
        protected virtual void InitWindows()
        {
            this.windowsContainer = this.WindowContainerFactory();
            // A placeholder size until LayoutWindowsContainers gives the container the chart's size.
            this.windowsContainer.Rectangle = new Rectangle(0, 0, 100, 100);
            this.WindowsContainers.Add(this.windowsContainer);

            this.mainWindow = this.ChartWindowFactory(null, null);
            this.mainWindow.PaddingRight = 0;
            this.mainWindow.PointsConverter = new PointsCoverterEmpty();
            this.windowsContainer.mainWindow = this.mainWindow;
            this.windowsContainer.Windows.Add(this.mainWindow);

            this.windowsContainer.zoomRenderer = new ChartZoomRenderer(this, new UndoRedoServiceProvider(), this.ModifierKeys) { Visible = false };
            this.windowsContainer.Renderers.Add(this.windowsContainer.zoomRenderer);

            var scale = this.TimeRendererFactory(this.scaleSettings);
            scale.Docking = DockStyle.None;
            this.xscale = new SeriesChartXScaleRenderer(this, this.ModifierKeys, scale) { Visible = false };
            this.windowsContainer.scrollerRenderer = this.xscale;
            this.windowsContainer.Renderers.Add(this.xscale);

            this.autoscaleRenderer = new ChartPriceAutoScaleRenderer { UseInAutoScale = true };
            this.windowsContainer.Renderers.Add(this.autoscaleRenderer);

            this.crosshair = this.CrossHairFactory(this);
            this.mainWindow.MainThreadRenderers.Add(this.crosshair);
        }

        /// <summary>
        /// Adds the renderers that draw the series; runs after InitWindows.
        /// </summary>
        protected virtual void InitDrawingRenderers()
        {
        }

        #endregion Initialization

        #region Series

        /// <summary>
        /// Hands the series to every renderer of every window and of the container (parts of
        /// composite renderers included).
        /// </summary>
        public void SetSerie(ChartBaseSeries serie)
        {
            this.diagramSeries = serie;
            foreach (ChartBaseRenderer renderer in this.windowsContainer.Renderers)
                this.SetSerie(renderer, serie);

            foreach (ChartWindow window in this.windowsContainer.Windows)
            {
                foreach (ChartBaseRenderer renderer in window.Renderers)
                    this.SetSerie(renderer, serie);
                foreach (ChartBaseRenderer renderer in window.MainThreadRenderers)
                    this.SetSerie(renderer, serie);
            }
        }

        public void SetSerie(ChartBaseRenderer renderer, ChartBaseSeries serie)
        {
            renderer.Series = serie;
            if (renderer is ChartCompositeRenderer composite)
            {
                foreach (ChartBaseRenderer part in composite.Renderers)
                    this.SetSerie(part, serie);
            }
        }

        #endregion Series

        #region Drawing and layout

        public override void LayoutWindowsContainers()
        {
            this.windowsContainer.Rectangle.Width = this.w;
            this.windowsContainer.Rectangle.Height = this.h;
            base.LayoutWindowsContainers();
        }

        public override void DrawBitmap(Graphics gr)
        {
            // The background first, or it would cover what the windows draw.
            if (this.clearBrush != null)
                gr.FillRectangle(this.clearBrush, this.windowsContainer.Rectangle);
            base.DrawBitmap(gr);
        }

        protected override object GetAdvancedParamsForRenderer(Graphics gr)
        {
            return new ChartRendererDrawingAdvancedParams
            {
                CursorPosition = this.CursorPosition,
                HoverWindowXValue = this.HoverWindowXValue,
                HoverWindowYValue = this.HoverWindowYValue,
                LayoutInfo = this.GetChartPriceScaleLayoutInfo(gr)
            };
        }

        public override void OnThemeChanged()
        {
            this.clearBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            base.OnThemeChanged();
            this.scaleSettings?.ThemeChanged(true);
        }

        #endregion Drawing and layout

        #region Mouse

        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            this.MouseEventArgsLocal = e;
            return base.ProcessMouseMove(e);
        }

        public override void ProcessMouseLeave(NativeMouseEventArgs e)
        {
            this.MouseEventArgsLocal = null;
            base.ProcessMouseLeave(e);
        }

        #endregion Mouse

        #region IScrollableChart

        int IScrollableChart.BarsToRight => 0;

        int IScrollableChart.BarsToLeft => 0;

        ChartWindowsContainerBase IScrollableChart.WindowsContainer => this.windowsContainer;

        /// <summary>
        /// Accepts the new right-edge bar only when the window's bars fit inside the series.
        /// </summary>
        public virtual bool CheckAndSeti1(double newI1)
        {
            if (this.diagramSeries == null || newI1 < 0)
                return false;

            int i1 = (int)Math.Round(newI1);
            if (i1 >= this.diagramSeries.Count)
                i1 = this.diagramSeries.Count - 1;
            if (i1 < 0)
                return false;

            this.mainWindow.i1 = i1;
            foreach (ChartWindow window in this.windowsContainer.Windows)
                window.i1 = i1;
            return true;
        }

        public virtual void ZoomIn()
        {
            this.mainWindow?.ZoomIn(true);
        }

        public virtual void ZoomOut()
        {
            this.mainWindow?.ZoomOut(true);
        }

        public virtual void ZoomToRectangle(Rectangle rect, Point startPoint)
        {
        }

        #endregion IScrollableChart

        #region ICrosshairable

        public void TrackCursorInvert()
        {
            if (this.crosshair == null)
                return;

            this.crosshair.ShowTrackPriceLine = !this.crosshair.ShowTrackPriceLine;
            this.crosshair.ShowTrackTimeLine = !this.crosshair.ShowTrackTimeLine;
        }

        #endregion ICrosshairable

        public override void Dispose()
        {
            this.diagramSeries = null;
            this.MouseEventArgsLocal = null;
            base.Dispose();
        }

        /// <summary>
        /// After a zoom changed the window's bar count from imBefore to imAfter, scrolls the chart
        /// so that the bar at anchorIndex stays where it was on screen: its distance from the right
        /// edge (i1) scales with the bar count. E.g. i1 200, im 50, anchor 175 (the middle) and a
        /// new im of 100 give i1 = 175 + 25 * 2 = 225. Charts refuse an i1 they have no bars for.
        /// </summary>
        public static void HandleFixedBarZooming(IScrollableChart chart, double anchorIndex, int i1Before, double imBefore, double imAfter)
        {
            if (chart?.MainWindow == null || imBefore <= 0 || double.IsNaN(anchorIndex))
                return;

            double fromRight = (i1Before - anchorIndex) / imBefore;
            double newI1 = Math.Round(anchorIndex + fromRight * imAfter);
            chart.CheckAndSeti1(newI1);
        }
    }
}
