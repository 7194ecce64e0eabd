namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;

    /// <summary>
    /// Base for renderers positioned by docking inside the chart; starts undocked.
    /// </summary>
    public class ChartDockableRenderer : ChartBaseRenderer, IChartDockableRenderer
    {
        #region properties
        private DockStyle dockStyle;
        private Rectangle rectangle;
        private Size size;

        #endregion

        public ChartDockableRenderer()
        {
            this.Docking = DockStyle.None;
        }

        #region Implementation of IChartDockableRenderer
        /// <summary>
        /// Use Size, Rectangle and Docking properties to set position of renderer in chart, see <see cref="Docking"/>
        /// </summary>
        public virtual DockStyle Docking { get => this.dockStyle; set => this.dockStyle = value; }
        /// <summary>
        /// See <see cref="Docking"/>.
        /// </summary>
        public virtual Size Size { get => this.size; set => this.size = value; }
        /// <summary>
        /// See <see cref="Docking"/>.
        /// </summary>
        public virtual Rectangle Rectangle { get => this.rectangle; set => this.rectangle = value; }

        #endregion
    }
}
