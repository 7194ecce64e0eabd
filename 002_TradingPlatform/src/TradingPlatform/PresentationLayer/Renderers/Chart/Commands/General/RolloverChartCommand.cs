using System.Collections.Generic;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for perform a rollover on the chart symbol
    /// </summary>
    public class RolloverChartCommand : IChartCommand
    {
        private Chart chart;
        private readonly Symbol rolloverSymbol;
        private readonly RolloverPriceAdjustment priceAdjustment;
        private readonly int priceAdjustmentOffset;
        private readonly IAbleToRollover orderParameters;
        private readonly Symbol currentSymbol;

        /// <summary>
        /// Initializes an instance of the <see cref="RolloverChartCommand"/> class.
        /// </summary>
        public RolloverChartCommand(Chart chart, Symbol rolloverSymbol, RolloverPriceAdjustment priceAdjustment, int priceAdjustmentOffset)
        {
            // The constructor reads chart members right away, so the chart must be non-null here
            // even though Visible tests for null later.
            this.chart = chart;
            this.rolloverSymbol = rolloverSymbol;
            this.priceAdjustment = priceAdjustment;
            this.priceAdjustmentOffset = priceAdjustmentOffset;
            // Resolved once. If the chart's order parameters object does not implement
            // IAbleToRollover, this stays null and the item is hidden and disabled.
            this.orderParameters = this.chart.GetOrderParametersObject as IAbleToRollover;
            // Captured at construction, not when Execute runs. Undo always rolls back to this
            // symbol.
            this.currentSymbol = this.chart.Model.Symbol;
        }

        /// <summary>
        /// Gets whether the chart rollover command menu item is visible or not.
        /// </summary>
        public bool Visible => this.chart != null && this.rolloverSymbol != null && this.orderParameters != null;

        /// <summary>
        /// Gets whether the chart rollover command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null && this.rolloverSymbol != null && this.orderParameters != null;

        /// <summary>
        /// Gets the title of the chart rollover command desired to be displayed.
        /// </summary>
        public string VisualName => rolloverSymbol.Name;

        /// <summary>
        /// Executes the chart rollover command.
        /// </summary>
        public void Execute()
        {
            this.Rollover(currentSymbol, rolloverSymbol, priceAdjustmentOffset);
        }

        /// <summary>
        /// Builds a one-entry map from symbol to toSymbol with the stored adjustment mode. The call
        /// cannot be cancelled.
        /// </summary>
        private void Rollover(Symbol symbol, Symbol toSymbol, int priceAdjustmentOffset)
        {
            this.orderParameters.Rollover(new RolloverParameters { SymbolsMap = new Dictionary<Symbol, Symbol> { { symbol, toSymbol } }, PriceAdjustment = this.priceAdjustment, CustomPriceAdjustmentValue = priceAdjustmentOffset }, CancellationToken.None);
        }

        /// <summary>
        /// Determines whether the rollover can be reverted.
        /// </summary>
        public bool CanUndo()
        {
            return chart?.GoingToDispose == false && this.currentSymbol != null;
        }

        /// <summary>
        /// Rolls back to the original symbol.
        /// </summary>
        public void Undo()
        {
            // The offset is negated for the way back. For example, a forward offset of 5 is undone
            // with -5.
            Rollover(rolloverSymbol, currentSymbol, priceAdjustmentOffset * (-1));
        }

        /// <summary>
        /// Determines whether the rollover can be performed again.
        /// </summary>
        public bool CanRedo()
        {
            // Redo needs a rollover target in addition to a chart that is not being disposed.
            return chart?.GoingToDispose == false && this.rolloverSymbol != null;
        }

        /// <summary>
        /// Performs the rollover again.
        /// </summary>
        public void Redo()
        {
            this.Execute();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="RolloverChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // Only the chart is cleared. The symbols and order parameters stay referenced, but
            // Visible, Enabled, CanUndo and CanRedo report false.
            this.chart = null;
        }
    }
}
