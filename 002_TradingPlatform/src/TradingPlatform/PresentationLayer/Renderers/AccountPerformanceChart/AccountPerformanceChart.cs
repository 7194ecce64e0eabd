/*
 * Builds an account performance chart from three stacked windows in the shared windows container:
 * the main window with the balance-change line, a returns window and a drawdown window.
 * InitWindows must run before InitDrawingRenderers, because the latter adds renderers to
 * returnsWindow and drawdownWindow, which only InitWindows creates. The constructor body then
 * gives each window a points converter bound to the series and its own left number scale.
 * GetChartPriceScaleLayoutInfo gives all windows one shared left-scale width, which
 * EvnorixChartWindow.OnLayout applies. DrawBitmap and both subwindow renderers draw their hover
 * labels through the static DrawLabel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.AccountPerformanceChart
{
    public class AccountPerformanceChart : SeriesChart
    {
        /// <summary>
        /// Scale settings for the returns window only. Unlike scaleSettings they stay at two
        /// decimals and PnLPrecision does not touch them, so OnThemeChanged must refresh them
        /// separately.
        /// </summary>
        protected ChartNumberScaleRendererSettings scaleReturnsDownSettings;
        /// <summary>
        /// Both renderers are set only in InitDrawingRenderers. The drawdown and start-balance
        /// properties below dereference them, so reading or setting those properties earlier
        /// throws.
        /// </summary>
        private DrawdownDiagramRenderer maxDrawdownRenderer;
        private SeriesChartBalanceChangeRenderer balanceChangeRenderer;
        private ChartWindow returnsWindow;
        private ChartWindow drawdownWindow;
        /// <summary>
        /// Decimal places for P/L values on the crosshair, on the main and drawdown scales, and in
        /// the hover label drawn by DrawBitmap.
        /// </summary>
        private int pnlPrecision = 2;

        /// <summary>
        /// Write-only. The text is passed on only when the crosshair is the cumulative P/L
        /// crosshair type; otherwise the value is dropped.
        /// </summary>
        public string CroshairLabel { set { if (crosshair is EvnorixDiagramCumulativePLCrossHairRenderer cumulativePLcrosshair) cumulativePLcrosshair.LabelText = value; } }
        public double MaximalDrawdown { get { return maxDrawdownRenderer.MaximalDrawdown; } set { maxDrawdownRenderer.MaximalDrawdown = value; } }
        public double AverageDrawdown { get { return maxDrawdownRenderer.AverageDrawdown; } set { maxDrawdownRenderer.AverageDrawdown = value; } }
        public double StartBalance { get { return this.balanceChangeRenderer.BaseValue; } set { this.balanceChangeRenderer.BaseValue = value; } }
        public int PnLPrecision
        {
            get { return pnlPrecision; }
            // The setter reformats the crosshair Y label and scaleSettings, which the main and
            // drawdown windows both use. The returns scale keeps its own fixed format. The null
            // checks let it be set before the crosshair or the scale settings exist.
            set
            {
                pnlPrecision = value;
                if (this.crosshair != null)
                {
                    this.crosshair.yPrecisionStringFormat = FormatStringGenerator.GetFormatWithPrecision(pnlPrecision);
                }
                if (this.scaleSettings != null)
                {
                    this.scaleSettings.StringFormatY = FormatStringGenerator.GetFormatWithPrecision(pnlPrecision);
                }
            }
        }

        // construction & initialization
        public AccountPerformanceChart(IRenderingNativeControl native, ChartBaseSeries series)
            : base(native, series)
        {
            mainWindow.IsMainWindow = true;
            this.ZoomingType = SeriesChartZoomingType.SaveHoveredBar;
            this.windowsContainer.scrollerRenderer.Visible = true;
            this.windowsContainer.zoomRenderer.Visible = false;
            this.autoscaleRenderer.UseInAutoScale = false;

            this.scaleReturnsDownSettings = new ChartNumberScaleRendererSettings { StringFormatY = FormatStringGenerator.GetFormatWithPrecision(2) };
            // The crosshair Y format and the shared scale format start from the same precision,
            // which the PnLPrecision setter keeps in step later. X labels use zero decimals.
            this.crosshair.yPrecisionStringFormat = this.scaleSettings.StringFormatY = FormatStringGenerator.GetFormatWithPrecision(this.pnlPrecision);

            this.crosshair.xPrecisionStringFormat = FormatStringGenerator.GetFormatWithPrecision(0);
            // The column renderers size their columns from XScale as the bar spacing in pixels.
            // With 4, each column is 3 px wide and offset 2 px into its slot.
            MainWindow.XScale = 4;
            xscale.Size = new Size(xscale.Size.Width, 20);

            this.windowsContainer.LayoutWindows();
            // This is assigned after LayoutWindows, so that layout ran with the scroller renderer
            // made visible above. From here on, the container's scroller slot refers to the x
            // scale.
            this.windowsContainer.scrollerRenderer = this.xscale;

            this.SetSerie(series);
            ChartNumberVerticalScaleRenderer rend;
            // Each window gets its own left scale renderer; priceScaleRenderer also keeps it for
            // width measurement and for placement in EvnorixChartWindow.OnLayout.
            rend = new ChartNumberVerticalScaleRenderer(scaleSettings) { Docking = DockStyle.Left, Size = new Size(25, 0), ChartScaler = this.ScalerFactory(this.DiagramSeries) };
            // Inserted at index 0, ahead of the renderers that InitDrawingRenderers added to this
            // window.
            this.mainWindow.Renderers.Insert(0, rend);
            ((EvnorixChartWindow)this.mainWindow).priceScaleRenderer = rend;
            // This dereferences returnsWindow, and drawdownWindow below, so InitWindows must
            // already have run. The returns scale uses scaleReturnsDownSettings, while the
            // drawdown scale shares scaleSettings with the main window.
            rend = new ChartNumberVerticalScaleRenderer(scaleReturnsDownSettings) { Docking = DockStyle.Left, Size = new Size(25, 0), ChartScaler = this.ScalerFactory(this.DiagramSeries) };
            this.returnsWindow.Renderers.Insert(0, rend);
            ((EvnorixChartWindow)this.returnsWindow).priceScaleRenderer = rend;
            // Replaces the empty converter set in InitWindows with one bound to this series, so
            // bar-index lookups for this window's hover label map onto real bars.
            this.returnsWindow.PointsConverter = new PointsCoverterI1IsRight(returnsWindow, series);
            rend = new ChartNumberVerticalScaleRenderer(scaleSettings) { Docking = DockStyle.Left, Size = new Size(25, 0), ChartScaler = this.ScalerFactory(this.DiagramSeries) };
            this.drawdownWindow.Renderers.Insert(0, rend);
            ((EvnorixChartWindow)this.drawdownWindow).priceScaleRenderer = rend;
            this.drawdownWindow.PointsConverter = new PointsCoverterI1IsRight(drawdownWindow, series);

            Localize();
        }

        // instanciation methods
        protected override ChartWindow ChartWindowFactory(ChartPriceScaleRenderer priceScaleRenderer, ChartToolRenderer toolsRenderer)
        {
            // The left scale argument is passed through, but the right scale is always null and
            // the tools renderer is ignored.
            return new EvnorixChartWindow(priceScaleRenderer, null);
        }

        protected override IPointsConverter PointsCoverterFactory(ISeries series)
        {
            return new PointsCoverterI1IsRight(mainWindow, series);
        }

        protected override SeriesChartWindowContainer WindowContainerFactory()
        {
            return new SeriesChartWindowContainer();
        }

        protected override void InitDrawingRenderers()
        {
            // Each number picks the series column its renderer reads. The returns and drawdown
            // renderers pass it to GetValue, and 1 is the column that DrawBitmap labels as P/L.
            mainWindow.Renderers.Add(this.balanceChangeRenderer = new SeriesChartBalanceChangeRenderer(1));
            this.returnsWindow.Renderers.Add(new ReturnsDiagramRenderer(2));
            this.drawdownWindow.Renderers.Add(this.maxDrawdownRenderer = new DrawdownDiagramRenderer(3));
        }

        protected override ChartNumberHorizontalScaleRenderer TimeRendererFactory(ChartNumberScaleRendererSettings settings)
        {
            return new ChartCumulativeScaleRenderer(settings);
        }

        protected override void InitWindows()
        {
            base.InitWindows();

            // Created with no left scale; the constructor attaches a
            // ChartNumberVerticalScaleRenderer later through priceScaleRenderer. The empty
            // converter stays in place until the constructor binds one to the series.
            this.returnsWindow = ChartWindowFactory(null, null);
            this.returnsWindow.PaddingRight = 0;
            this.returnsWindow.PointsConverter = new PointsCoverterEmpty();
            this.returnsWindow.HeaderVisible = true;
            this.returnsWindow.HeightKoef = 25;
            this.windowsContainer.Windows.Add(this.returnsWindow);

            this.drawdownWindow = ChartWindowFactory(null, null);
            this.drawdownWindow.PaddingRight = 0;
            this.drawdownWindow.PointsConverter = new PointsCoverterEmpty();
            this.drawdownWindow.HeaderVisible = true;
            this.drawdownWindow.HeightKoef = 25;
            this.windowsContainer.Windows.Add(this.drawdownWindow);
        }

        /// <summary>
        /// Takes the widest preferred scale width over all windows, so every window's left scale
        /// gets the same width and the windows line up.
        /// </summary>
        public override ChartPriceScaleLayoutInfo GetChartPriceScaleLayoutInfo(Graphics gr)
        {
            ChartPriceScaleLayoutInfo result = new ChartPriceScaleLayoutInfo();

            int prefWidth = 0;
            for (int i = 0; i < windowsContainer.Windows.Count; i++)
            {
                // Every window in the container must be a EvnorixChartWindow with
                // priceScaleRenderer set, or this cast or call throws.
                int newPrefWidth = ((EvnorixChartWindow)windowsContainer.Windows[i]).priceScaleRenderer.GetPreferredWidth(gr, windowsContainer.Windows[i]);
                if (prefWidth < newPrefWidth)
                    prefWidth = newPrefWidth;
            }
            // Rounds the widest width up to a multiple of 5, then applies floors so the result is
            // never below 46. For example, 31 gives ceil(6.2)*5 = 35, raised to 45 and then 46; 52
            // gives 55, which is kept; with no windows, 0 becomes 46.
            int newPrefWidth_returns = (int)Math.Ceiling(prefWidth / 5.0) * 5;
            if (newPrefWidth_returns < 45)
                newPrefWidth_returns = 45;

            result.PreferredWidthScalesLeft = newPrefWidth_returns > 46 ? newPrefWidth_returns : 46;

            return result;
        }

        public override void DrawBitmap(Graphics gr)
        {
            base.DrawBitmap(gr);

            if (MouseEventArgsLocal != null && DiagramSeries != null && DiagramSeries.Count > 0)
            {
                Rectangle clientRectangle = this.mainWindow.ClientRectangle;

                string valueLabel = Resources.Strings.Date;

                // MouseEventArgsLocal must be a NativeMouseEventArgs or this cast throws. The
                // screen X maps to a bar index that may fall outside the series, which the next
                // line checks.
                int idxOver = (int)this.mainWindow.PointsConverter.GetBarIndexByScreenX(((NativeMouseEventArgs)MouseEventArgsLocal).X);
                if (idxOver >= 0 && idxOver < DiagramSeries.Count)
                {
                    // The series formatter formats column 0 as the date. Column 1 is formatted as
                    // P/L with a format string made of the resource prefix followed by the
                    // PnLPrecision digits.
                    valueLabel = valueLabel + Resources.Strings.Colon_ + ((IChartLegendSeries)this.DiagramSeries).Formatter.FormatValue(0, DiagramSeries.GetValue(idxOver, 0)) + Resources.Strings.PL_ +
                        DiagramSeries.GetValue(idxOver, 1).ToString(Resources.Strings.Numplot0_ + this.PnLPrecision.ToString());
                }
                else
                {
                    // Outside the series, the label keeps its prefix and gets the resource
                    // placeholder text instead of values.
                    valueLabel += Resources.Strings.Empty_empty_empty;
                }

                DrawLabel(gr, valueLabel, new Point(clientRectangle.Left + 5, clientRectangle.Top + 5));
                // With right alignment, this point is the label's right edge, 5 px in from the
                // right and 25 px above the bottom of the main window.
                DrawLabel(gr, Resources.Strings.Trading_Platform_Copyright_, new Point(clientRectangle.Right - 5, clientRectangle.Bottom - 25), NativeHorizontalAlignment.Right);
            }
        }

        /// <summary>
        /// Draws a rounded label whose width is the measured text plus 20 px and whose height is
        /// fixed at 20 px. With right alignment, location.X is the right edge: text measuring 80.6
        /// px gives a width of 100, so X 500 yields a box from 400 to 500.
        /// </summary>
        internal static void DrawLabel(Graphics gr, string text, Point location, NativeHorizontalAlignment alignment = NativeHorizontalAlignment.Left)
        {
            Font font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.UbuntuRegular8;
            int width = (int)gr.MeasureString(text, font).Width + 20;
            Rectangle rec = new Rectangle(location.X, location.Y, width, 20);
            if (alignment == NativeHorizontalAlignment.Right)
                rec.X -= width;
            SolidBrush brush = new SolidBrush(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            BaseDrawHelper.FillRoundedRectangle(gr, rec, 10, Resources.Strings.Panel_text, brush, Color.White, null, false, null, null, false, false, 2);
            // Shrinking the height centers the text in the top 16 px of the box rather than the
            // full 20.
            rec.Height -= 4;
            gr.DrawString(text, font, new SolidBrush(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.SecondaryTextColor), rec, Utils.StringFormatCenterCenter);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // The returns scale settings are separate from the base scaleSettings, so the theme
            // change is passed on here. The ?. skips this if they have not been assigned yet.
            scaleReturnsDownSettings?.ThemeChanged(true);
        }
    }
}
