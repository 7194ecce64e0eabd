/*
 * Lays out the chart windows so that a strip on the right is left for the market-depth renderer
 * whenever it is visible. The base layout runs on a temporarily narrowed rectangle. The full width
 * is then restored, and the strip is given the container's full height.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DomSurfaceChartWindowsContainer : ChartWindowsContainer
    {
        public DomSurfaceMarketDepthDataRenderer marketDepthDataRenderer;

        public DomSurfaceChartWindowsContainer(TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart)
            : base(chart)
        {
        }

        public override void LayoutWindows()
        {
            if (marketDepthDataRenderer != null && marketDepthDataRenderer.Visible)
            {
                int widthMarketDepth = marketDepthDataRenderer.PreferredWidth;
                // The strip is capped at 80% of the container; with a container 1000 wide and a
                // preferred width of 900 it becomes 800.
                if (widthMarketDepth > Rectangle.Width * 0.8)
                    widthMarketDepth = (int)(Rectangle.Width * 0.8);

                // The width must be restored after the base layout, because the renderer's
                // position below is computed from the full width.
                Rectangle.Width -= widthMarketDepth;
                base.LayoutWindows();
                Rectangle.Width += widthMarketDepth;

                marketDepthDataRenderer.Rectangle.X = this.Rectangle.X + this.Rectangle.Width - widthMarketDepth;
                marketDepthDataRenderer.Rectangle.Y = this.Rectangle.Top;
                marketDepthDataRenderer.Rectangle.Width = widthMarketDepth;
                marketDepthDataRenderer.Rectangle.Height = this.Rectangle.Height;
            }
            else
            {
                base.LayoutWindows();
            }
        }
    }
}
