namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Main-thread renderer of the chart's selection; it belongs to its chart until the chart is disposed.
    /// </summary>
    public class ChartSelectionRenderer : ChartBaseRenderer
    {
        protected Chart Chart { get; private set; }

        public ChartSelectionRenderer(Chart chart)
        {
            this.Chart = chart;
        }

        public override void Dispose()
        {
            this.Chart = null;
        }
    }
}
