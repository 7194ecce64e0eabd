using System;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The chart's trading toolbar under the chart: mouse trading (a click on the chart places an
    /// order) and the alert line. The chart's View menu shows or hides it.
    /// </summary>
    internal partial class ChartPanel
    {
        private ToolBarRenderer tradingToolbar;

        private void InitializeTrading()
        {
            this.tradingToolbar = new ToolBarRenderer(this.Window.CreateRenderingControl("ChartTradingToolbar"));
            var mouseTrading = new MouseTradingChartCommand(this.chart);
            ToolBarRendererButtonItem mouseTradingButton = this.AddTradingButton(() => new MouseTradingChartCommand(this.chart));
            this.chart.MouseTradingEnabledChanged += () => mouseTradingButton.Active = mouseTrading.IsActive;
            this.AddTradingButton(() => new CreationDrawingChartCommand(this.chart, DrawingType.AlertHorizontalLine));
            this.chart.ShowTradingToolbarRequested += this.UpdateLayout;
            this.BeforeDispose += _ => this.tradingToolbar.Dispose();
        }

        /// <summary>A click runs a new command: the processor disposes a command that it has run or cancelled.</summary>
        private ToolBarRendererButtonItem AddTradingButton(Func<IChartCommand> command)
        {
            var button = new ToolBarRendererButtonItem { Text = command().VisualName, ContentType = ToolBarRendererButtonItemContentType.Text };
            button.OnMouseClick += _ => this.chart.CommandProcessor.ExecuteCommand(command());
            this.tradingToolbar.AddItem(button);
            return button;
        }

        /// <summary>
        /// The toolbar takes a row at the bottom of the panel while the chart shows its trading row
        /// (a chart that has none, the DOM surface, never shows it).
        /// </summary>
        private void LayoutTradingToolbar()
        {
            bool visible = this.chart.IsTradingRowVisible() && new ShowTradingToolbarChartCommand(this.chart).Visible;
            this.tradingToolbar.Layout.Visible = visible;
            if (!visible)
                return;
            this.tradingToolbar.Layout.Margin = this.NonClientMargin;
            this.tradingToolbar.Layout.VerticalAlignment = NativeVerticalAlignment.Bottom;
            this.tradingToolbar.Layout.Height = PANEL_TOOLBAR_HEIGHT;
            this.chart.Layout.Margin = new NativeThickness(this.chart.Layout.Margin).Add(0, 0, 0, PANEL_TOOLBAR_HEIGHT);
        }
    }
}
