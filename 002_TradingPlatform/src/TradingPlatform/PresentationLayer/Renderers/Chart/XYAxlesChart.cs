using System;
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents a chart control for XY Axles with interactive capabilities. 
    /// Inherits from <see cref="EvnorixDiagramChart"/> and implements <see cref="ICrosshairable"/>.
    /// </summary>
    public class XYAxlesChart : EvnorixDiagramChart, ICrosshairable
    {
        #region Fields
        protected ChartPriceAutoScaleShiftedRenderer autoscaleRenderer;
        protected ChartNumberScaleRendererSettings scaleSettings;
        protected ChartNumberHorizontalScaleRenderer xscale;
        protected DiagramTitleRenderer bottomTitle;
        protected ChartNumberVerticalScaleRenderer yscale;
        protected DiagramTitleRenderer leftTitle;
        protected EvnorixDiagramCrossHairRenderer crosshair;

        /// <summary>
        /// These formats are built only inside the precision setters. Setting a precision equal to
        /// the current value, 0 at first, returns early and builds no format.
        /// </summary>
        private string xPrecisionFormat;
        private string yPrecisionFormat;
        private int yPrecision;
        private int xPrecision;
        #endregion

        public TradingPlatform.BusinessLayer.TimeZone CurrentTimeZone
        {
            get { return BusinessLayer.Core.Instance.TimeUtils.SelectedTimeZone; }
        }

        /// <summary>
        /// Sets the title for the X axis text.
        /// </summary>
        public string XAxleText
        {
            set
            {
                if (value == null || bottomTitle == null)
                    return;
                this.bottomTitle.Title = value;
            }
        }

        /// <summary>
        /// Sets the title for the Y axis text.
        /// </summary>
        public string YAxleText
        {
            set
            {
                if (value == null || this.leftTitle == null)
                    return;
                this.leftTitle.Title = value;
            }
        }

        /// <summary>
        /// Gets or sets the precision of the X axis values.
        /// </summary>
        public int XPrecision
        {
            get
            {
                return this.xPrecision;
            }
            set
            {
                if (this.xPrecision == value)
                    return;
                this.xPrecision = value;

                // The crosshair and scale settings get their copy only if they already exist; one
                // created later will not receive this format.
                this.xPrecisionFormat = FormatStringGenerator.GetFormatWithPrecision(this.xPrecision, j.ll.걁());
                if (this.crosshair != null)
                    this.crosshair.xPrecisionStringFormat = this.xPrecisionFormat;
                if (this.scaleSettings != null)
                    this.scaleSettings.StringFormatX = this.xPrecisionFormat;
            }
        }

        /// <summary>
        /// Gets or sets the precision of the Y axis values.
        /// </summary>
        public virtual int YPrecision
        {
            get
            {
                return this.yPrecision;
            }
            set
            {
                if (this.yPrecision == value)
                    return;
                this.yPrecision = value;

                // Same as for X: the crosshair and scale settings are updated only when they exist
                // at this point.
                this.yPrecisionFormat = FormatStringGenerator.GetFormatWithPrecision(this.yPrecision, j.ll.걁());
                if (this.crosshair != null)
                    this.crosshair.yPrecisionStringFormat = this.yPrecisionFormat;
                if (this.scaleSettings != null)
                    this.scaleSettings.StringFormatY = this.yPrecisionFormat;
            }
        }

        /// <summary>
        /// Initializes a new instance of the chart with the specified series.
        /// </summary>
        /// <param name="series">Series for drawing in chart</param>
        protected XYAxlesChart(IRenderingNativeControl native, ChartBaseSeries series)
            : base(native)
        {
            // MainWindow already exists because the base constructor ran InitWindows.
            MainWindow.PointsConverter = this.PointsCoverterFactory(series);

            this.autoscaleRenderer = new ChartPriceAutoScaleShiftedRenderer();
            this.autoscaleRenderer.UseInAutoScale = true;

            this.bottomTitle = new DiagramTitleRenderer();
            this.bottomTitle.Docking = DockStyle.Bottom;
            this.bottomTitle.Size = new Size(0, 12);
            this.bottomTitle.Alignment = ContentAlignment.TopRight;

            this.leftTitle = new DiagramTitleRenderer();
            this.leftTitle.Docking = DockStyle.Left;
            this.leftTitle.Size = new Size(48, 0);
            this.leftTitle.Alignment = ContentAlignment.MiddleLeft;

            // One settings object is shared by the X and Y scales, so StringFormatX and
            // StringFormatY live side by side in it.
            this.scaleSettings = new ChartNumberScaleRendererSettings();
            this.xscale = this.TimeRendererFactory(this.scaleSettings);
            this.xscale.Docking = DockStyle.Bottom;
            this.xscale.Size = new Size(0, 25); 

            this.yscale = new ChartNumberVerticalScaleRenderer(this.scaleSettings);
            this.yscale.Docking = DockStyle.Left;
            this.yscale.Size = new Size(25, 0);
            this.yscale.ChartScaler = this.ScalerFactory(series);

            this.windowsContainer.Renderers.Add(this.autoscaleRenderer);
            this.windowsContainer.Renderers.Add(this.bottomTitle);
            this.windowsContainer.Renderers.Add(this.xscale);
            this.windowsContainer.Renderers.Add(this.leftTitle);
            this.windowsContainer.Renderers.Add(this.yscale);
            
            // SetSerie runs last, so every renderer added above, and the crosshair added in
            // InitWindows, receives the series.
            this.SetSerie(series);
        }

        /// <summary>
        /// Creates and initializes all windows
        /// or creates windows and initializes its.
        /// </summary>
        protected override void InitWindows()
        {
            base.InitWindows();

            // This runs from the base constructor, before this class's constructor body.
            // CrossHairFactory overrides must not rely on state that body sets.
            this.crosshair = this.CrossHairFactory(this);
            this.MainWindow.MainThreadRenderers.Add(this.crosshair);
        }

        /// <summary>
        /// Creates an instance of EvnorixDiagramCrossHairRenderer.
        /// </summary>
        /// <param name="chart">Chart</param>
        /// <returns>Constructed EvnorixDiagramCrossHairRenderer</returns>
        protected virtual EvnorixDiagramCrossHairRenderer CrossHairFactory(ICrosshairable chart)
        {
            return new EvnorixDiagramCrossHairRenderer(chart);
        }

        /// <summary>
        /// Creates an instance of ChartNumberHorizontalScaleRenderer that renders discrete time.
        /// </summary>
        /// <param name="settings">Render settings for scale renderer</param>
        /// <returns>Constructed ChartNumberScaleRenderer</returns>
        protected virtual ChartNumberHorizontalScaleRenderer TimeRendererFactory(ChartNumberScaleRendererSettings settings)
        {
            return new ChartNumberHorizontalDiscreteScaleRenderer(settings);
        }

        /// <summary>
        /// Creates an instance of PointsCoverter.
        /// </summary>
        /// <param name="series">Series in Chart</param>
        /// <returns>Constructed PointsCoverter</returns>
        protected virtual IPointsConverter PointsCoverterFactory(ISeries series)
        {
            return new PointsCoverter(this.MainWindow, series);
        }

        /// <summary>
        /// Creates instance of ChartScalerY.
        /// </summary>
        /// <param name="series">Chart series</param>
        /// <returns>Chart scaler for respective series</returns>
        protected virtual IChartScaler ScalerFactory(ISeries series)
        {
            return new ChartScalerY(series);
        }

        /// <summary>
        /// Handles the event when the theme has changed
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // The null check is needed because the base constructor calls this before
            // scaleSettings is assigned.
            this.scaleSettings?.ThemeChanged(true);
        }

        /// <summary>
        /// Gets scale's window settings for price.
        /// </summary>
        public ChartNumberScaleRendererSettings priceScaleRendererSettings
        {
            get
            {
                return this.scaleSettings;
            }
        }

        /// <summary>
        /// Gets scale renderer's window settings for time.
        /// </summary>
        public ChartBaseScaleRendererSettings timeScaleRendererSettings
        {
            // This returns the same object as priceScaleRendererSettings.
            get
            {
                return this.scaleSettings;
            }
        }

        /// <summary>
        /// Invert track cursor.
        /// </summary>
        public void TrackCursorInvert()
        {
            if (crosshair != null)
            {
                // Each line is toggled on its own, so lines that start in different states stay
                // opposite.
                crosshair.ShowTrackPriceLine = !crosshair.ShowTrackPriceLine;
                crosshair.ShowTrackTimeLine = !crosshair.ShowTrackTimeLine;
            }
        }

        /// <summary>
        /// Gets a rectangle of time axis .
        /// </summary>
        public Rectangle TimeScaleRect
        {
            get { return this.xscale.Rectangle; }
        }
    }
}
