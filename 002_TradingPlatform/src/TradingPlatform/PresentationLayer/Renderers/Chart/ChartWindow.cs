using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// One window of a chart: a horizontal band of the windows container that holds its renderers,
    /// the price scales at its sides and the scale between data and screen. Bars run from right to
    /// left: bar i1 ends at the right edge of the client area and each bar takes XScale pixels, so
    /// im bars fit in the width. Prices run from FminFloatY at the bottom to FmaxFloatY at the top,
    /// YScale pixels per price unit. The PointsConverter turns bar index, time and price into
    /// screen points and back with these values.
    /// </summary>
    public class ChartWindow : IChartWindow, ILifeless
    {
        #region Constants

        /// <summary>
        /// Start value when searching a minimum; no price reaches it.
        /// </summary>
        public const double SCALE_LIMIT = double.MaxValue;

        private const int DefaultXScale = 8;
        private const int DefaultHeaderHeight = 12;
        private const int SplitterHeight = 4;
        private const int CollapserSize = 10;

        private static readonly List<int> DefaultZoomLevels = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 14, 16, 18, 20, 24, 28, 32, 40, 50, 60, 70, 80, 100 };
        private static readonly List<int> DefaultMainZoomValues = new List<int> { 1, 2, 4, 8, 12, 16, 20, 28, 40, 60, 80, 100 };

        #endregion Constants

        #region Fields

        /// <summary>
        /// Band of the container that the window takes, header included; set by the container's layout.
        /// </summary>
        public Rectangle Rectangle;

        /// <summary>
        /// Renderers drawn in the window, in draw order; one renderer may stand in the list twice to
        /// be drawn both under and over others.
        /// </summary>
        public List<ChartBaseRenderer> Renderers = new List<ChartBaseRenderer>();

        /// <summary>
        /// Renderers that the chart draws on the main thread over the finished image (info window,
        /// zoom buttons, ...).
        /// </summary>
        public List<ChartBaseRenderer> MainThreadRenderers = new List<ChartBaseRenderer>();

        /// <summary>
        /// Dockable renderers that take a strip of the window, so the client area leaves it out.
        /// </summary>
        public List<ChartBaseRenderer> PaddingRenderers = new List<ChartBaseRenderer>();

        public ChartIndicatorStorageRenderer IndicatorStorageRenderer;

        /// <summary>
        /// Index of the last (rightmost) visible bar.
        /// </summary>
        public int i1;

        public double FminFloatY;
        public double FmaxFloatY;

        /// <summary>
        /// Range of the whole data that the last fit found.
        /// </summary>
        public double FminYTotal;
        public double FmaxYTotal;

        public double YScale;

        /// <summary>
        /// Keeps the last bar at the right edge when new bars come.
        /// </summary>
        public bool StickToEnd = true;

        public bool Visible = true;
        public bool Collapsed;

        /// <summary>
        /// Share of the container's height; the container splits its height by these shares.
        /// </summary>
        public double HeightKoef = 100;

        public int HeaderHeight = DefaultHeaderHeight;

        /// <summary>
        /// Pixels above the highest and below the lowest price of the auto scale.
        /// </summary>
        public int MarginTop;
        public int MarginBottom;

        /// <summary>
        /// Vertical offset of the indicator plates drawn in the window.
        /// </summary>
        public int PlatesYOffset;

        private double xScale = DefaultXScale;
        private bool? headerVisible;
        private ChartWindowScaleBehavior scaleBehavior = ChartWindowScaleBehavior.Auto;

        /// <summary>
        /// Space that the padding renderers took at the last layout.
        /// </summary>
        private int paddingRenderersLeft, paddingRenderersTop, paddingRenderersRight, paddingRenderersBottom;

        private readonly DrawPointerComparer pointerComparer = new DrawPointerComparer();

        #endregion Fields

        #region Constructor

        public ChartWindow(ChartPriceScaleRenderer priceScaleRenderer, ChartPriceScaleRenderer leftPriceScaleRenderer)
        {
            this.PriceScaleRenderer = priceScaleRenderer;
            this.LeftPriceScaleRenderer = leftPriceScaleRenderer;
            this.PaddingTop = 5;
            this.PointsConverter = new PointsCoverterEmpty();
        }

        #endregion Constructor

        #region Properties

        public ChartPriceScaleRenderer PriceScaleRenderer { get; private set; }

        public ChartPriceScaleRenderer LeftPriceScaleRenderer { get; private set; }

        /// <summary>
        /// The chart's container this window is laid out in; only a Chart sets it (its main window,
        /// sub-windows and preview window), so it is typed to carry the scroller and time scale.
        /// </summary>
        public ChartWindowsContainer WindowsContainer { get; set; }

        /// <summary>
        /// False once the window is disposed; commands that keep a window check it before undo.
        /// </summary>
        public bool IsAlive { get; private set; } = true;

        /// <summary>
        /// The window of the chart's main series (the others hold indicators).
        /// </summary>
        public bool IsMainWindow { get; set; }

        /// <summary>
        /// Converts between bar index, time, price and screen points for this window.
        /// </summary>
        public IPointsConverter PointsConverter { get; set; }

        /// <summary>
        /// The converter for callers that work with times and prices only.
        /// </summary>
        public IChartWindowCoordinatesConverter CoordinatesConverter => this.PointsConverter as IChartWindowCoordinatesConverter;

        /// <summary>
        /// Pixels per bar.
        /// </summary>
        public double XScale
        {
            get => this.xScale;
            set
            {
                if (value > 0)
                    this.xScale = value;
            }
        }

        /// <summary>
        /// Number of bars that fit in the client area.
        /// </summary>
        public double im => this.XScale > 0 ? this.ClientRectangle.Width / this.XScale : 0;

        /// <summary>
        /// Bars across the width of the client area (the same as im).
        /// </summary>
        public double i1OneWidth => this.im;

        public ChartWindowScaleBehavior ScaleBehavior
        {
            get => this.scaleBehavior;
            set => this.scaleBehavior = value;
        }

        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }

        /// <summary>
        /// Header strip with the collapse button and splitter; shown by default for every window but the main one.
        /// </summary>
        public bool HeaderVisible
        {
            get => this.headerVisible ?? !this.IsMainWindow;
            set => this.headerVisible = value;
        }

        /// <summary>
        /// Area where data is drawn: the window without its header, paddings (price scales) and
        /// padding renderers.
        /// </summary>
        public Rectangle ClientRectangle
        {
            get
            {
                int top = this.Rectangle.Y + (this.HeaderVisible ? this.HeaderHeight : 0) + this.PaddingTop + this.paddingRenderersTop;
                int left = this.Rectangle.X + this.PaddingLeft + this.paddingRenderersLeft;
                int width = this.Rectangle.Width - this.PaddingLeft - this.PaddingRight - this.paddingRenderersLeft - this.paddingRenderersRight;
                int height = this.Rectangle.Bottom - top - this.PaddingBottom - this.paddingRenderersBottom;
                return new Rectangle(left, top, Math.Max(0, width), Math.Max(0, height));
            }
        }

        /// <summary>
        /// Position of the window in its container.
        /// </summary>
        public int WindowNumber => this.WindowsContainer?.Windows.IndexOf(this) ?? 0;

        /// <summary>
        /// Every renderer that takes part in the window's events, each once: main-thread renderers
        /// first (they are drawn on top), then the price scales, the padding renderers and the
        /// window's renderers.
        /// </summary>
        public IEnumerable<ChartBaseRenderer> GetAllRenderers
        {
            get
            {
                var all = new List<ChartBaseRenderer>(this.MainThreadRenderers);
                if (this.PriceScaleRenderer != null)
                    all.Add(this.PriceScaleRenderer);
                if (this.LeftPriceScaleRenderer != null)
                    all.Add(this.LeftPriceScaleRenderer);
                all.AddRange(this.PaddingRenderers);
                all.AddRange(this.Renderers);
                return all.Where(r => r != null).Distinct().ToList();
            }
        }

        public virtual List<int> ActiveZoomLevels => DefaultZoomLevels;

        public virtual List<int> MainStepsZoomValues => DefaultMainZoomValues;

        public virtual bool CanZoomIn => this.XScale < this.ActiveZoomLevels.Last();

        public virtual bool CanZoomOut => this.XScale > this.ActiveZoomLevels.First();

        #endregion Properties

        /// <summary>
        /// Raised after the scales were calculated, so the chart can correct them (square scaling).
        /// </summary>
        public event Action OnValidateCalcScales;

        #region Renderers

        public T GetRenderer<T>() where T : ChartBaseRenderer => this.Renderers.OfType<T>().FirstOrDefault();

        public T GetMainThreadRenderer<T>() where T : ChartBaseRenderer => this.MainThreadRenderers.OfType<T>().FirstOrDefault();

        #endregion Renderers

        #region Layout

        /// <summary>
        /// Places the price scales and padding renderers after the window's rectangle changed. With
        /// layout info the price scales take the widths that the chart measured for all windows.
        /// </summary>
        public virtual void OnLayout(ChartPriceScaleLayoutInfo info = null)
        {
            if (info != null)
            {
                if (this.PriceScaleRenderer != null)
                    this.PaddingRight = this.PriceScaleRenderer.Visible ? info.PreferredWidthScales : 0;
                if (this.LeftPriceScaleRenderer != null)
                    this.PaddingLeft = this.LeftPriceScaleRenderer.Visible ? info.PreferredWidthScalesLeft : 0;
            }

            this.LayoutPaddingRenderers();

            var client = this.ClientRectangle;
            int scaleTop = client.Y - this.PaddingTop;
            int scaleHeight = client.Height + this.PaddingTop + this.PaddingBottom;
            if (this.PriceScaleRenderer != null)
                this.PriceScaleRenderer.Rectangle = new Rectangle(this.Rectangle.Right - this.PaddingRight, scaleTop, this.PaddingRight, scaleHeight);
            if (this.LeftPriceScaleRenderer != null)
                this.LeftPriceScaleRenderer.Rectangle = new Rectangle(this.Rectangle.X, scaleTop, this.PaddingLeft, scaleHeight);
        }

        private void LayoutPaddingRenderers()
        {
            this.paddingRenderersLeft = this.paddingRenderersTop = this.paddingRenderersRight = this.paddingRenderersBottom = 0;
            var zone = this.ClientRectangle;
            var start = zone;
            foreach (var renderer in this.PaddingRenderers)
            {
                if (renderer is IChartDockableRenderer dockable && renderer.Visible)
                    zone = ChartWindowDockableContainer.LayoutRenderer(zone, dockable);
            }

            this.paddingRenderersLeft = zone.X - start.X;
            this.paddingRenderersTop = zone.Y - start.Y;
            this.paddingRenderersRight = start.Right - zone.Right;
            this.paddingRenderersBottom = start.Bottom - zone.Bottom;
        }

        /// <summary>
        /// Header band at the top of the window (<paramref name="rect"/>), the collapse button at its
        /// left (<paramref name="collapser"/>) and the splitter strip along its top edge
        /// (<paramref name="splitter"/>), which drags the border to the window above.
        /// </summary>
        public void GetWindowHeaderRectangle(out Rectangle rect, out Rectangle collapser, out Rectangle splitter)
        {
            int height = this.HeaderVisible ? this.HeaderHeight : 0;
            rect = new Rectangle(this.Rectangle.X, this.Rectangle.Y, this.Rectangle.Width, height);
            collapser = new Rectangle(rect.X + 2, rect.Y + Math.Max(0, (height - CollapserSize) / 2), CollapserSize, Math.Min(CollapserSize, height));
            splitter = new Rectangle(rect.X, rect.Y, rect.Width, Math.Min(SplitterHeight, height));
        }

        #endregion Layout

        #region Scales

        /// <summary>
        /// Takes the price range of the window from its renderers, as the scale behaviour says:
        /// Auto and AutoCentered fit the visible data, KeepInView only widens the range when data
        /// leaves it, Manual keeps it.
        /// </summary>
        public void CalculateMinMax()
        {
            if (this.ScaleBehavior != ChartWindowScaleBehavior.Manual && this.FindRenderersMinMax(out double min, out double max))
            {
                if (this.ScaleBehavior == ChartWindowScaleBehavior.KeepInView)
                {
                    if (this.FmaxFloatY > this.FminFloatY)
                    {
                        min = Math.Min(min, this.FminFloatY);
                        max = Math.Max(max, this.FmaxFloatY);
                    }
                    this.SetMinMaxScale(max, min);
                }
                else
                {
                    this.SetRangeWithMargins(min, max);
                }
            }

            this.CalcScales();
        }

        /// <summary>
        /// Joined range of the renderers that take part in the auto scale.
        /// </summary>
        private bool FindRenderersMinMax(out double min, out double max)
        {
            min = SCALE_LIMIT;
            max = double.MinValue;
            bool found = false;
            foreach (var renderer in this.Renderers.Distinct())
            {
                if (renderer == null || !renderer.Visible || !renderer.UseInAutoScale)
                    continue;

                if (renderer.FindMinMax(out double rMin, out double rMax, this) && rMin <= rMax && !double.IsNaN(rMin) && !double.IsNaN(rMax)
                    && rMin != SCALE_LIMIT && rMax != double.MinValue)
                {
                    min = Math.Min(min, rMin);
                    max = Math.Max(max, rMax);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Sets the range so that [min, max] lies MarginBottom and MarginTop pixels inside the
        /// client area. A flat range is opened by one percent around its value.
        /// </summary>
        private void SetRangeWithMargins(double min, double max)
        {
            if (max == min)
            {
                double half = Math.Abs(max) * 0.01;
                if (half == 0)
                    half = 1;
                min -= half;
                max += half;
            }

            int height = this.ClientRectangle.Height;
            int usable = height - this.MarginTop - this.MarginBottom;
            if (usable > 0)
            {
                double scale = usable / (max - min);
                max += this.MarginTop / scale;
                min -= this.MarginBottom / scale;
            }

            this.FminFloatY = min;
            this.FmaxFloatY = max;
        }

        /// <summary>
        /// Sets the price range (both in the window's axis units, which the converter of a log or
        /// relative scale produced). With <paramref name="setForBorders"/> it is also taken as the
        /// range of the whole data.
        /// </summary>
        public void SetMinMaxScale(double max, double min, ChartSeriesDataConverter converter = null, bool setForBorders = false)
        {
            if (double.IsNaN(max) || double.IsNaN(min) || double.IsInfinity(max) || double.IsInfinity(min) || max <= min)
                return;

            this.FmaxFloatY = max;
            this.FminFloatY = min;
            if (setForBorders)
            {
                this.FmaxYTotal = max;
                this.FminYTotal = min;
            }

            this.CalcScales();
        }

        /// <summary>
        /// Pixels per price unit from the range and the client height; then the chart may correct them.
        /// </summary>
        public void CalcScales()
        {
            double range = this.FmaxFloatY - this.FminFloatY;
            int height = this.ClientRectangle.Height;
            this.YScale = range > 0 && height > 0 ? height / range : 0;

            this.OnValidateCalcScales?.Invoke();
        }

        /// <summary>
        /// Fits the price range to the data that the renderers show now, whatever the scale behaviour.
        /// </summary>
        public virtual void AutoFit()
        {
            if (this.FindRenderersMinMax(out double min, out double max))
            {
                this.SetRangeWithMargins(min, max);
                this.FminYTotal = this.FminFloatY;
                this.FmaxYTotal = this.FmaxFloatY;
            }
            this.CalcScales();
        }

        /// <summary>
        /// Stretches (ratio &gt; 0) or squeezes the price range around its middle by the ratio of
        /// its size; the window then keeps the range by hand.
        /// </summary>
        public void ZoomY(double ratio)
        {
            double center = (this.FmaxFloatY + this.FminFloatY) / 2;
            double half = (this.FmaxFloatY - this.FminFloatY) / 2 * (1 + ratio);
            if (half <= 0)
                return;

            this.ScaleBehavior = ChartWindowScaleBehavior.Manual;
            this.SetMinMaxScale(center + half, center - half);
        }

        #endregion Scales

        #region Horizontal zoom

        /// <summary>
        /// Sets the pixels per bar, kept within the window's zoom levels.
        /// </summary>
        public void CheckAndSetXScale(double newXScale)
        {
            var levels = this.ActiveZoomLevels;
            this.XScale = Math.Max(levels.First(), Math.Min(levels.Last(), newXScale));
        }

        /// <summary>
        /// Next wider bar step of the zoom levels (or of the main steps).
        /// </summary>
        public virtual void ZoomIn(bool mainStep)
        {
            var levels = mainStep ? this.MainStepsZoomValues : this.ActiveZoomLevels;
            int next = levels.FirstOrDefault(l => l > this.XScale);
            this.CheckAndSetXScale(next > 0 ? next : levels.Last());
        }

        /// <summary>
        /// Next narrower bar step of the zoom levels (or of the main steps).
        /// </summary>
        public virtual void ZoomOut(bool mainStep)
        {
            var levels = mainStep ? this.MainStepsZoomValues : this.ActiveZoomLevels;
            int previous = levels.LastOrDefault(l => l < this.XScale);
            this.CheckAndSetXScale(previous > 0 ? previous : levels.First());
        }

        /// <summary>
        /// Changes the bar step by the ratio (a drag on the time scale): 0.1 makes bars ten percent wider.
        /// </summary>
        public void ZoomX(double ratio)
        {
            this.CheckAndSetXScale(this.XScale * (1 + ratio));
        }

        /// <summary>
        /// Back to the normal bar step.
        /// </summary>
        public void ZoomAll()
        {
            this.CheckAndSetXScale(DefaultXScale);
        }

        /// <summary>
        /// Whether the point <paramref name="index"/> of a series (X in its first value) lies within
        /// the client area's width.
        /// </summary>
        public bool IsContainX(ISeries series, int index)
        {
            double x = this.PointsConverter.GetScreenX(series.GetValue(index, 0));
            var client = this.ClientRectangle;
            return x >= client.Left && x <= client.Right;
        }

        #endregion Horizontal zoom

        #region Drawing

        /// <summary>
        /// Lays the price scales out with the chart's measured widths, draws the renderers inside
        /// the window, then the price scales and the price plates that the renderers queued.
        /// </summary>
        public void Draw(Graphics gr, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            var par = advParams as ChartRendererDrawingAdvancedParams;
            this.OnLayout(par?.LayoutInfo);
            this.CalcScales();

            var clip = gr.Clip;
            try
            {
                gr.SetClip(this.Rectangle);
                foreach (var renderer in this.Renderers)
                {
                    if (renderer == null)
                        continue;
                    try
                    {
                        renderer.Draw(gr, this, windowsContainer, advParams);
                    }
                    catch (Exception ex)
                    {
                        Core.Instance.Loggers.Log(ex);
                    }
                }
            }
            finally
            {
                gr.Clip = clip;
            }

            if (this.PriceScaleRenderer != null && this.PriceScaleRenderer.Visible)
                this.PriceScaleRenderer.Draw(gr, this, windowsContainer, advParams);
            if (this.LeftPriceScaleRenderer != null && this.LeftPriceScaleRenderer.Visible)
                this.LeftPriceScaleRenderer.Draw(gr, this, windowsContainer, advParams);

            if (par?.DrawPointers != null)
                this.DrawAllPointers(gr, par);
        }

        /// <summary>
        /// Draws the queued price plates on the right price scale, each at its price (or at its own
        /// Y), in the comparer's order so the more important plates come last, on top.
        /// </summary>
        protected virtual void DrawAllPointers(Graphics gr, ChartRendererDrawingAdvancedParams par)
        {
            var scale = this.PriceScaleRenderer;
            if (scale == null || !scale.Visible || scale.Rectangle.Width <= 0 || par.DrawPointers.Count == 0)
                return;

            var pointers = new List<DrawPointer>(par.DrawPointers);
            pointers.Sort(this.pointerComparer);
            var client = this.ClientRectangle;

            foreach (var pointer in pointers)
            {
                double y = pointer.yLocation >= 0 ? pointer.yLocation : this.PointsConverter.GetScreenY(pointer.priceValue);
                if (double.IsNaN(y) || y < client.Top || y > client.Bottom)
                    continue;

                var font = pointer.Font ?? par.Font ?? SystemFonts.DefaultFont;
                int height = font.Height + 4;
                var plate = new Rectangle(scale.Rectangle.X, (int)Math.Round(y) - height / 2, scale.Rectangle.Width, height);

                if (pointer.backgroundBrush != null)
                    gr.FillRectangle(pointer.backgroundBrush, plate);
                if (pointer.borderPen != null)
                    gr.DrawRectangle(pointer.borderPen, plate.X, plate.Y, plate.Width - 1, plate.Height - 1);
                if (pointer.textBrush != null && !string.IsNullOrEmpty(pointer.formatPriceValue))
                {
                    using var format = pointer.StringFormat == null ? new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center } : null;
                    gr.DrawString(pointer.formatPriceValue, font, pointer.textBrush, plate, pointer.StringFormat ?? format);
                }
            }
        }

        #endregion Drawing

        public void ThemeChanged(bool applyToTable)
        {
            foreach (var renderer in this.GetAllRenderers)
                renderer.ThemeChanged(applyToTable);
        }

        public void Localize()
        {
            foreach (var renderer in this.GetAllRenderers)
                renderer.Localize();
        }

        /// <summary>
        /// Releases the window's own price scales. The other renderers may be shared by several
        /// windows (the chart's tools renderer), so their owners release them.
        /// </summary>
        public virtual void Dispose()
        {
            this.IsAlive = false;
            this.PriceScaleRenderer?.Dispose();
            this.LeftPriceScaleRenderer?.Dispose();

            this.Renderers.Clear();
            this.MainThreadRenderers.Clear();
            this.PaddingRenderers.Clear();
            this.WindowsContainer = null;
        }
    }
}
