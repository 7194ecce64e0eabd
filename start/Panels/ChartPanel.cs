/*
 * Builds the panel's toolbar and chart in Initialize, each on its own rendering control, with an
 * OrderContext that reads the panel's symbol and account at the moment an order is made. The
 * symbol and account live in the chart's model, so the setter needs Initialize to have run first.
 * Setting the symbol also picks the account, refreshes the chart and passes the symbol to linked
 * panels. Layout, timer ticks, keys and disposal are forwarded to the chart, the toolbars and the
 * time and sales view.
 */
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The chart panel: a toolbar of chart commands over the chart of the symbol.
    /// </summary>
    internal partial class ChartPanel : Plugin
    {
        private ToolBarRenderer toolbar;
        private Chart chart;

        public override void Initialize()
        {
            base.Initialize();
            // The panel shows a symbol: it takes part in symbol linking.
            this.AllowSymbolLinking = true;
            this.toolbar = new ToolBarRenderer(this.Window.CreateRenderingControl("ChartToolbar"));
            // A new chart has no saved layout: its renderers take the theme's colours and brushes as on a layout reset.
            Utils.ResetLayouts = true;
            // CreateChart is virtual, so derived panels put their own chart type here. The lambdas
            // are read at order time, so orders follow whatever symbol and account the panel holds
            // later.
            this.chart = this.CreateChart(this.Window.CreateRenderingControl("Chart"), new OrderContext(CHART, () => this.CurrentSymbol, () => this.CurrentAccount));
            // The flag is static, so it is cleared right away and affects only this chart's
            // construction.
            Utils.ResetLayouts = false;
            // A new chart starts on one-minute time bars.
            this.chart.Model.Aggregation = new HistoryAggregationTime(Period.MIN1);
            this.chart.ContextMenuReady += this.ShowContextMenu;
            this.InitializeViews();
            // The chart's export command asks its host for a picture of the chart's window, as the panel menu's screenshot item does.
            this.chart.ExportScreenRequested += () => Application.Instance.SendCommand(new ApplicationCommandMakeScreenshot { Window = this.Window });
            this.AnswerChartRequests();
            // A click runs a new command: the processor disposes a command that it has run or cancelled.
            foreach (Func<IChartCommand> command in new Func<IChartCommand>[] { () => new OpenIndicatorsLookupChartCommand(this.chart), () => new ZoomInChartCommand(this.chart, true), () => new ZoomOutChartCommand(this.chart, true), () => new RefreshChartCommand(this.chart, true), () => new CreationDrawingChartCommand(this.chart, DrawingType.Line), () => new CreationDrawingChartCommand(this.chart, DrawingType.HorizontalLine) })
            {
                // The label comes from an instance made only to read its name, and each click
                // builds its own.
                var button = new ToolBarRendererButtonItem { Text = command().VisualName, ContentType = ToolBarRendererButtonItemContentType.Text };
                // foreach gives each pass its own command variable, so each button runs the
                // command it was built for.
                button.OnMouseClick += _ => this.chart.CommandProcessor.ExecuteCommand(command());
                this.toolbar.AddItem(button);
            }
            this.InitializeTrading();
            this.InitializeObjectsToolbar();
        }

        protected virtual Chart CreateChart(IRenderingNativeControl control, OrderContext orderContext) => new Chart(control, orderContext, new FormattedValueProvider());

        public override Symbol CurrentSymbol
        {
            // Before Initialize there is no chart, so the symbol reads as null.
            get => this.chart?.Instrument;
            set
            {
                this.chart.Model.Symbol = value;
                // The account is chosen from the new symbol and the present account.
                this.CurrentAccount = AccountOf(value, this.CurrentAccount);
                this.chart.RefreshChart();
                // Linked panels hear of the symbol only after the chart shows it.
                this.SymbolLinking_Out(value);
            }
        }

        public override Account CurrentAccount
        {
            get => this.chart?.Model.Account;
            set => this.chart.Model.Account = value;
        }

        protected override void OnLayoutUpdated()
        {
            base.OnLayoutUpdated();
            // Layout can be requested before Initialize has built the chart, and it waits until
            // then.
            if (this.chart == null)
                return;
            this.toolbar.Layout.Margin = this.NonClientMargin;
            this.toolbar.Layout.VerticalAlignment = NativeVerticalAlignment.Top;
            this.toolbar.Layout.Height = PANEL_TOOLBAR_HEIGHT;
            // The chart and the other toolbars are laid out after the top toolbar's place is set.
            this.LayOutChart();
            this.LayoutObjectsToolbar();
            this.LayoutTradingToolbar();
        }

        public override void OnAsyncTimer()
        {
            base.OnAsyncTimer();
            // Null checks let the timer tick before the chart or the time and sales view exists.
            this.chart?.TickAsync();
            this.timeSales?.OnTickAsync();
        }

        public override void OnKeyDown(NativeKeyEventArgs ev)
        {
            // The chart handles the key before the base plugin does.
            this.chart?.ProcessKeyDown(ev);
            base.OnKeyDown(ev);
        }

        public override void Dispose()
        {
            // Null checks allow disposing a panel that was never initialized, and the base is
            // disposed last.
            this.DisposeTimeSales();
            this.chart?.Dispose();
            this.toolbar?.Dispose();
            this.objectsToolbar?.Dispose();
            base.Dispose();
        }
    }
}
