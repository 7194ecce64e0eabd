using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The DOM surface panel: the chart panel on a DomSurfaceChart, the feed's order book over
    /// time. The panel builds the surface's renderers (book levels, trades, volume) with the one
    /// settings object they and the chart's depth column share, hands them the symbol and the
    /// surface's history, and drives that history from its timer.
    /// </summary>
    internal sealed class DomSurfacePanel : ChartPanel
    {
        private DomSurfaceChart surface;
        private DomSurfaceSettings settings;
        private DOMSurfaceRenderer levelsRenderer;
        private DomSurfaceTradesRenderer tradesRenderer;

        protected override Chart CreateChart(IRenderingNativeControl control, OrderContext orderContext)
        {
            this.surface = new DomSurfaceChart(control, orderContext, this.Window.Mouse, new FormattedValueProvider());
            // A new surface has no saved settings: they take the theme's colours.
            this.settings = new DomSurfaceSettings();
            this.settings.ThemeChanged();
            this.surface.marketDepthDataRenderer.OrderFlowRendererSettings = this.settings;
            this.levelsRenderer = new DOMSurfaceRenderer(this.surface) { OrderFlowRendererSettings = this.settings };
            this.tradesRenderer = new DomSurfaceTradesRenderer(this.surface);
            // Drawn in this order: the book levels under the chart's own layers, trades and volume over them.
            this.surface.MainWindow.Renderers.Insert(0, this.levelsRenderer);
            this.surface.MainWindow.Renderers.Add(this.tradesRenderer);
            var volumeRenderer = new DomSurfaceVolumeRenderer();
            volumeRenderer.ThemeChanged(true);
            this.surface.MainWindow.Renderers.Add(volumeRenderer);
            return this.surface;
        }

        public override Symbol CurrentSymbol
        {
            get => base.CurrentSymbol;
            set
            {
                base.CurrentSymbol = value;
                this.levelsRenderer.Instrument = value;
                this.surface.marketDepthDataRenderer.Instrument = value;
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.settings?.ThemeChanged();
        }

        public override void OnAsyncTimer()
        {
            var history = this.surface?.MainCashItemSeries?.CashItem?.historicalData as DomSurfaceHistoricalData;
            history?.Tick();
            if (this.tradesRenderer != null)
                this.tradesRenderer.HistoricalData = history;
            base.OnAsyncTimer();
        }
    }
}
