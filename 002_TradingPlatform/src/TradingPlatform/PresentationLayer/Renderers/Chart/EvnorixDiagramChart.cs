using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents a chart control that provides advanced charting capabilities with interactive features.
    /// Inherits from <see cref="ChartBase"/> and implements <see cref="IScrollableChart"/> and <see cref="ISeriesZoomableChart"/>.
    ///A diagram chart that provides functionality for chart operations and interactions.
    /// </summary>
    public class EvnorixDiagramChart : ChartBase, IScrollableChart, ISeriesZoomableChart
    {
        /// <summary>
        /// Assigned outside this file; LastMousePosition returns null until it is set.
        /// </summary>
        internal ChartMouseNativeEventArgs lastMouseArgs;
        /// <summary>
        /// Container that holds the chart windows and the common renderers.
        /// </summary>
        protected DiagramWindowContainer windowsContainer;

        /// <summary>
        /// Represents the main chart window.
        /// Contains collections of renderers that are drawn inside the window
        /// </summary>
        public ChartWindow MainWindow;

        /// <summary>
        /// Null until SetSerie is called; HasCorrectData and CheckAndSeti1 both treat null as
        /// having no data.
        /// </summary>
        private ChartBaseSeries diagramSeries;

        /// <summary>
        /// A new brush is created on every theme change, so a color set through ClearColor lasts
        /// only until the next theme change.
        /// </summary>
        private SolidBrush clearBrush;
        internal ChartMouseState mouseState;
        /// <summary>
        /// Represents the point where the mouse cursor pressed down.
        /// </summary>
        protected Point lastMouseDownState;

        private SeriesChartZoomingType zoomingType;

        /// <summary>
        /// Clear color of the chart.
        /// </summary>
        public virtual Color ClearColor
        {
            set
            {
                // The brush exists here because the constructor calls OnThemeChanged.
                this.clearBrush.Color = value;
            }
        }

        /// <summary>
        /// Diagram series.
        /// </summary>
        protected ChartBaseSeries DiagramSeries
        {
            get
            {
                return this.diagramSeries;
            }
        }

        /// <summary>
        /// Sets the specified serie for the chart and all its renderers.
        /// </summary>
        /// <param name="serie">Serie for drawing in chart</param>
        public void SetSerie(ChartBaseSeries serie)
        {
            // The series must reach every renderer group: container renderers, window renderers
            // and main-thread renderers. A renderer left out would keep drawing the previous
            // series.
            this.diagramSeries = serie;
            foreach (ChartBaseRenderer renderer in this.windowsContainer.Renderers)
            {
                this.SetSerie(renderer, serie);
            }

            foreach (ChartBaseRenderer renderer1 in this.MainWindow.Renderers)
            {
                this.SetSerie(renderer1, serie);
            }

            foreach (ChartBaseRenderer renderer2 in this.MainWindow.MainThreadRenderers)
            {
                this.SetSerie(renderer2, serie);
            }
        }

        /// <summary>
        /// Sets the specified serie for the specified renderer.
        /// </summary>
        /// <param name="renderer">Renderer that is used to paint ChartBaseSeries</param>
        /// <param name="serie">Serie for drawing in chart</param>
        public void SetSerie(ChartBaseRenderer renderer, ChartBaseSeries serie)
        {
            renderer.Series = serie;

            // Composite renderers are walked recursively so that nested renderers at any depth get
            // the same series.
            ChartCompositeRenderer composite = renderer as ChartCompositeRenderer;
            if (composite != null)
            {
                foreach (ChartBaseRenderer subrenderer in composite.Renderers)
                {
                    this.SetSerie(subrenderer, serie);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the chart.
        /// </summary>
        public EvnorixDiagramChart(IRenderingNativeControl native)
            : base(native)
        {
            // InitWindows must run before OnThemeChanged. Both are virtual and run before any
            // derived constructor body, so derived overrides must allow for their own fields still
            // being null.
            this.InitWindows();
            this.OnThemeChanged();
        }

        /// <summary>
        /// Creates and initializes all windows
        /// </summary>
        protected virtual void InitWindows()
        {
            this.windowsContainer = new DiagramWindowContainer();
            // This 100x100 size holds only until LayoutWindowsContainers sets the container to the
            // chart size.
            this.windowsContainer.Rectangle = new Rectangle(0, 0, 100, 100);
            this.WindowsContainers.Add(this.windowsContainer);

            this.MainWindow = this.ChartWindowFactory(null, null);
            this.MainWindow.PaddingRight = 0;
            // The empty converter stays in place until a derived chart installs a real one.
            this.MainWindow.PointsConverter = new PointsCoverterEmpty();
            this.windowsContainer.mainWindow = MainWindow;
            this.windowsContainer.Windows.Add(this.MainWindow);

            // The zoom and scroller renderers are created hidden; this chart shows neither by
            // default.
            this.windowsContainer.zoomRenderer = new ChartZoomRenderer(this, new UndoRedoServiceProvider(), this.ModifierKeys) { Visible = false };
            this.windowsContainer.scrollerRenderer = this.ChartScrollerRendererFactory(this, this.ModifierKeys);
            this.windowsContainer.scrollerRenderer.Visible = false;
        }

        /// <summary>
        /// Creates an instance of ChartWindow.
        /// </summary>
        /// <param name="priceScaleRenderer">Price scale renderer</param>
        /// <param name="toolsRenderer">Tools renderer</param>
        /// <returns>Constructed ChartWindow</returns>
        protected virtual ChartWindow ChartWindowFactory(ChartPriceScaleRenderer priceScaleRenderer, ChartToolRenderer toolsRenderer)
        {
            return new ChartWindow(priceScaleRenderer, null);
        }

        /// <summary>
        /// Creates an instance of ChartScrollerRenderer.
        /// </summary>
        /// <param name="chart">Chart</param>
        /// <param name="modifiersKey">Information about modifiers keys (CTRL, ALT, etc)</param>
        /// <returns>Constructed ChartWindow</returns>
        protected virtual ChartScrollerRenderer ChartScrollerRendererFactory(IScrollableChart chart, IModifierKeys modifiersKey)
        {
            return new ChartScrollerRenderer(chart, modifiersKey);
        }

        /// <summary>
        /// Layouts all windows containers
        /// </summary>
        public override void LayoutWindowsContainers()
        {           
            // The container always fills the whole chart area before the base class lays out its
            // contents.
            this.windowsContainer.Rectangle.Width = this.w;
            this.windowsContainer.Rectangle.Height = this.h;

            base.LayoutWindowsContainers();
        }

        /// <summary>
        /// Draws an image for the chart.
        /// </summary>
        /// <param name="gr">Graphics for drawing chart</param>
        public override void DrawBitmap(Graphics gr)
        {
            // The background must be filled first, or it would paint over what the base class
            // draws.
            this.DrawBackground(gr);
            base.DrawBitmap(gr);
        }

        /// <summary>
        /// Draws a background for the chart
        /// </summary>
        /// <param name="gr">Graphics for drawing chart</param>
        protected virtual void DrawBackground(Graphics gr)
        {
            gr.FillRectangle(this.clearBrush, this.windowsContainer.Rectangle);
        }

        /// <summary>
        /// Handles the event when the theme has changed
        /// </summary>
        public override void OnThemeChanged()
        {
            this.clearBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            base.OnThemeChanged();
        }

        /// <summary>
        /// Frees memory resources
        /// </summary>
        public override void Dispose()
        {
            this.diagramSeries = null;

            base.Dispose();
        }

        /// <summary>
        /// Shows whether the chart has data to be drawn.
        /// </summary>
        public override bool HasCorrectData
        {
            get
            {
                // Data counts as valid only if the series exists and both Count and Length are
                // above zero.
                return this.diagramSeries != null && this.diagramSeries.Count > 0 && this.diagramSeries.Length > 0;
            }
        }


        /// <summary>
        /// Prepare special params for renderer
        /// </summary>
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

        /// <summary>
        /// Check that chart i1 property is valid for new i1 value
        /// </summary>
        /// <param name="newI1">New value that should be assigned to i1 property, i1 points to oldest bar of chart visible area</param>
        /// <returns>True if chart has enough data to set new i1 value</returns>
        public virtual bool CheckAndSeti1(double newI1)
        {
            // The window of im bars starting at newI1 must fit inside the series. With im 50 and
            // Count 120, 70 is accepted and 71 is rejected. A fractional value such as 69.5 passes
            // the check and is truncated to 69.
            if (newI1 < 0)
                return false;

            if (this.diagramSeries == null)
                return false;

            if (newI1 + this.MainWindow.im > this.diagramSeries.Count)
                return false;

            this.MainWindow.i1 = (int)newI1;
            return true;
        }
        #region IScrollableChart

        ChartWindow IScrollableChart.MainWindow
        {
            get { return this.MainWindow; }
        }

        int IScrollableChart.BarsToRight
        {
            // Scrolling allows no empty bars past either end of the data.
            get { return 0; }
        }

        int IScrollableChart.BarsToLeft
        {
            get { return 0; }
        }

        /// <summary>
        /// Increase Zoom.
        /// </summary>
        public virtual void ZoomIn()
        {
            if (this.MainWindow != null)
            {
                this.MainWindow.ZoomIn(true);
            }
        }

        /// <summary>
        /// Decrease Zoom.
        /// </summary>
        public virtual void ZoomOut()
        {
            if (this.MainWindow != null)
            {
                this.MainWindow.ZoomOut(true);
            }
        }

        /// <summary>
        /// Zoom to the specified screen rectangle, which was initialized in the specified start popint
        /// </summary>
        /// <param name="rect">Zoom in</param>
        /// <param name="startPoint">Zoom from</param>
        public virtual void ZoomToRectangle(Rectangle rect, Point startPoint)
        {
        }

        ChartWindowsContainerBase IScrollableChart.WindowsContainer
        {
            get { return this.windowsContainer; }
        }

        #endregion

        /// <summary>
        /// Handles the chart mouse click event.
        /// </summary>
        /// <param name="e">A ChartMouseNativeEventArgs that contains the event data.</param>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            // The press point is stored even when the base class handles the event.
            this.lastMouseDownState = e.Location;
            bool processed = base.ProcessMouseDown(e);
            bool needCapture = e.NeedMouseCapture;
            if (!processed)
            {
                // Events without a window fall back to the main window.
                IChartWindow wnd = e.Window ?? this.MainWindow;

                if (e.Button == NativeMouseButtons.Left)
                {
                    if (wnd.ClientRectangle.Contains(e.Location))
                    {
                        this.mouseState = ChartMouseState.Moving;
                        // Capture keeps move events coming while the drag leaves the control.
                        needCapture = true;
                    }
                }
            }
            if (needCapture)
            {
                this.NativeControl.CaptureMouse();
            }

            return processed;
        }

        /// <summary>
        /// Handles the chart mouse up event.
        /// </summary>
        /// <param name="e">A ChartMouseNativeEventArgs that contains the event data.</param>
        public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            bool ignored = base.ProcessMouseUp(e);
            // Every mouse-up resets the state and releases capture, even when the base class
            // handled it, so a drag never stays stuck.
            this.mouseState = ChartMouseState.None;
            this.NativeControl.ReleaseMouseCapture();
            return ignored;
        }


        /// <summary>
        /// Gets or sets a value for zooming type.
        /// </summary>
        public SeriesChartZoomingType ZoomingType
        {
            get
            {
                return this.zoomingType;
            }
            set
            {
                this.zoomingType = value;
            }
        }

        /// <summary>
        /// Gets the last mouse position or null if no mouse event was stored.
        /// </summary>
        public Point? LastMousePosition
        {
            get
            {
                return this.lastMouseArgs?.Location;
            }
        }
    }
}
