using j;
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for setting data type for a chart.
    /// </summary>
    public class SetDataTypeChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// The history type this item applies. It also decides visibility and the title.
        /// </summary>
        private readonly ChartHistoryType historyType;
        /// <summary>
        /// Set in Execute for Undo. It is not captured again by Redo.
        /// </summary>
        private ChartHistoryType prevHistoryType;

        /// <summary>
        /// Gets whether the current chart history type is the same as the history type specified in the constructor.
        /// </summary>
        public bool IsActive => this.chart != null && this.chart.ChartHistoryType == this.historyType;

        /// <summary>
        /// Initializes an instance of the <see cref="SetDataTypeChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        /// <param name="historyType">History type of the chart.</param>
        public SetDataTypeChartCommand(Chart chart, ChartHistoryType historyType)
        {
            this.chart = chart;
            this.historyType = historyType;           
        }

        /// <summary>
        /// Gets whether data type command menu items are visible or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                // Hidden for DOM surface charts, for a missing or faulted instrument, and for a
                // missing aggregation. The checks below need the instrument metadata and the
                // aggregation.
                if (this.chart is null
                    || this.chart is OrderFlow.DomSurfaceChart || this.chart.Instrument == null || this.chart.Instrument.State == BusinessObjectState.Fault || this.chart.Model.Aggregation == null)
                {
                    return false;
                }

                var allowedHistoryTypes = this.chart.Instrument.HistoryMetadata.AllowedHistoryTypes;
                // One-tick aggregation changes what is offered. Ask, bid and bid/ask average are
                // hidden for it, while bid-ask is shown only for it.
                var isOneTick = this.chart.Model.Aggregation.IsOneTick();

                switch (historyType)
                {
                    // Default is always offered once the guards pass.
                    case ChartHistoryType.Default:
                        return true;
                    case ChartHistoryType.ByAsk:
                        return allowedHistoryTypes.Contains(HistoryType.Ask) && !isOneTick;
                    case ChartHistoryType.ByBid:
                        return allowedHistoryTypes.Contains(HistoryType.Bid) && !isOneTick;
                    // Trades and mark do not depend on one-tick aggregation.
                    case ChartHistoryType.ByTrades:
                        return allowedHistoryTypes.Contains(HistoryType.Last);
                    case ChartHistoryType.ByMark:
                        return allowedHistoryTypes.Contains(HistoryType.Mark);
                    case ChartHistoryType.ByBidAskAverage:
                        return allowedHistoryTypes.Contains(HistoryType.BidAskAverage) && !isOneTick;
                    case ChartHistoryType.ByBidAsk:
                        return allowedHistoryTypes.Contains(HistoryType.BidAsk) && isOneTick;
                }

                // Enum values not listed above are never shown.
                return false;
            }
        }

        /// <summary>
        /// Gets whether data type command menu items are enabled or not.
        /// </summary>
        public bool Enabled => true;

        /// <summary>
        /// Gets the title of the data type command desired to be displayed.
        /// </summary>
        public string VisualName => this.historyType.Format(this.chart.Instrument, this.chart.Model.Aggregation);

        /// <summary>
        /// Executes the data type command.
        /// </summary>
        public void Execute()
        {
            // Taken from the model before the change is applied.
            prevHistoryType = chart.Model.ChartHistoryType;
            ChangeHistoryType(this.historyType);
        }

        private void ChangeHistoryType(ChartHistoryType type)
        {            
            // Routed through the controller rather than set directly on the model, as the style
            // command does.
            this.chart.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.HistoryType), type);
        }

        /// <summary>
        /// Determines whether there are currently any changes to undo
        /// </summary>
        /// <returns>True when the Undo action can be performed</returns>
        public bool CanUndo()
        {
            return this.chart?.GoingToDispose == false;
        }

        /// <summary>
        /// Undo the last action
        /// </summary>
        public void Undo()
        {
            ChangeHistoryType(prevHistoryType);
        }

        /// <summary>
        /// Determines whether there are currently any changes to redo
        /// </summary>
        /// <returns>True when the Redo action can be performed</returns>
        public bool CanRedo()
        {
            return this.chart?.GoingToDispose == false;
        }

        /// <summary>
        /// Redo the last action
        /// </summary>
        public void Redo()
        {
            // Unlike Execute, this does not capture prevHistoryType again. Undo after Redo returns
            // to the type captured by the first Execute.
            ChangeHistoryType(historyType);
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="SetDataTypeChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, IsActive reports false, and so do CanUndo and CanRedo.
            this.chart = null;
        }
    }
}
