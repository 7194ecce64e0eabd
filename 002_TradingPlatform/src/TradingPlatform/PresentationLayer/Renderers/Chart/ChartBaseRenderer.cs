using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Base of everything a chart window or windows container draws: the renderer paints itself in
    /// its window when the chart paints and gets the chart's mouse and key events. The container
    /// asks every renderer in turn; a renderer that handles an event returns true and so stops the
    /// others from getting it.
    /// </summary>
    public class ChartBaseRenderer : ICustomizable, System.IDisposable
    {
        /// <summary>
        /// Area of the renderer inside the chart, for renderers that are placed by the container
        /// (scroller, scales, zoom buttons); window renderers draw in their window's rectangle.
        /// </summary>
        public Rectangle Rectangle;

        private bool visible = true;

        /// <summary>
        /// A hidden renderer is still asked for events; each renderer checks Visible itself.
        /// </summary>
        public virtual bool Visible
        {
            get => this.visible;
            set => this.visible = value;
        }

        /// <summary>
        /// Whether the window takes this renderer's range (FindMinMax) into its auto scale.
        /// </summary>
        public virtual bool UseInAutoScale { get; set; }

        /// <summary>
        /// A renderer that stores its settings itself is left out when the chart collects the
        /// settings of its renderers.
        /// </summary>
        public virtual bool StoreSettingsManually => false;

        /// <summary>
        /// Marks a renderer that only keeps a place in a renderers list; the chart hands it no settings.
        /// </summary>
        public bool DummyRenderer { get; set; }

        /// <summary>
        /// Data the renderer draws (the chart's bars, an indicator's lines, a diagram's points).
        /// </summary>
        public ISeries Series { get; set; }

        /// <summary>
        /// When set, finds the renderer's value range for autoscaling instead of the renderer
        /// (diagrams share one scaler among their lines).
        /// </summary>
        public IChartScaler ChartScaler { get; set; }

        /// <summary>
        /// The column of Series the renderer draws; column 0 holds the points' X (a diagram's
        /// time or number), so lines start at 1.
        /// </summary>
        public int SeriesLineIndex { get; set; } = 1;

        /// <summary>
        /// Screen points of the series' line (SeriesLineIndex), one per item; empty without a
        /// series. Diagrams override it to keep to the visible items.
        /// </summary>
        protected virtual PointF[] GetPoints(ChartWindow window)
        {
            if (this.Series == null || window?.PointsConverter == null)
                return new PointF[0];

            var points = new PointF[this.Series.Count];
            for (int i = 0; i < points.Length; i++)
                points[i] = this.GetPoint(i, window);
            return points;
        }

        /// <summary>
        /// Screen point of the series' item: X from its index in the window, Y from its value in
        /// SeriesLineIndex.
        /// </summary>
        protected PointF GetPoint(int index, ChartWindow window)
        {
            var converter = window.PointsConverter;
            return new PointF((float)converter.GetScreenX(index), (float)converter.GetScreenY(this.Series.GetValue(index, this.SeriesLineIndex)));
        }

        public virtual IList<SettingItem> Settings
        {
            get => new List<SettingItem>();
            set { }
        }

        /// <summary>
        /// Draws the renderer in the window's rectangle. <paramref name="advParams"/> is the chart's
        /// per-draw context (ChartRendererDrawingAdvancedParams for the charts of this platform).
        /// </summary>
        public virtual void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
        }

        /// <summary>
        /// The price range the renderer shows in the window's visible bars. False: the renderer
        /// has nothing to take into the scale.
        /// </summary>
        public virtual bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            min = double.MaxValue;
            max = double.MinValue;
            return false;
        }

        #region Mouse and keys

        public virtual bool ProcessMouseDown(ChartMouseNativeEventArgs e) => false;

        public virtual bool ProcessMouseUp(ChartMouseNativeEventArgs e) => false;

        public virtual bool ProcessMouseMove(ChartMouseNativeEventArgs e) => false;

        public virtual bool ProcessMouseClick(ChartMouseNativeEventArgs e) => false;

        public virtual bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e) => false;

        public virtual bool ProcessMouseWheel(NativeMouseEventArgs e) => false;

        public virtual void ProcessMouseEnter(NativeMouseEventArgs e)
        {
        }

        public virtual void ProcessMouseLeave(NativeMouseEventArgs e)
        {
        }

        /// <summary>
        /// Dragging of the chart's data area; a renderer that moves something itself returns true.
        /// </summary>
        public virtual bool ProcessChartDragging(ChartMouseNativeEventArgs e) => false;

        public virtual void OnKeyDown(NativeKeyEventArgs e)
        {
        }

        public virtual void OnKeyUp(NativeKeyEventArgs e)
        {
        }

        public virtual NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart) => null;

        /// <summary>
        /// Cursor over the renderer; None leaves the choice to the next renderer.
        /// </summary>
        internal virtual NativeCursors GetCursor(ChartMouseNativeEventArgs e) => NativeCursors.None;

        /// <summary>
        /// Tooltip over the renderer; null leaves it to the next renderer.
        /// </summary>
        internal virtual string GetTooltip(ChartMouseNativeEventArgs e) => null;

        #endregion Mouse and keys

        public virtual void ThemeChanged(bool applyToTable)
        {
        }

        public virtual void Localize()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
