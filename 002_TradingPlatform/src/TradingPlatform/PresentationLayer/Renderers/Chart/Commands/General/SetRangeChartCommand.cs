using System;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for setting range for a chart
    /// </summary>
    public class SetRangeChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;
        /// <summary>
        /// The range applied by this item. A null range hides and disables it.
        /// </summary>
        private readonly DateTimeRange value;
        /// <summary>
        /// Snapshot taken in Execute so that Undo can restore it.
        /// </summary>
        private DateTimeRange previousValue;
        private readonly string name;

        /// <summary>
        /// Initializes an instance of the <see cref="SetRangeChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        /// <param name="rangeName">Name of the range desired to be displayed in chart menu item</param>
        /// <param name="range">Instance of <see cref="DateTimeRange"/> class. Desired chart range used for extending chart range.</param>
        public SetRangeChartCommand(Chart chart, string rangeName, DateTimeRange range)
        {
            this.chart = chart;
            this.name = rangeName;
            this.value = range;
        }

        /// <summary>
        /// Gets whether the chart range is the same as the range specified in the constructor.
        /// </summary>
        public bool IsActive => this.chart?.Model?.Range == this.value;

        /// <summary>
        /// Gets whether set range chart command menu item is visible or not.
        /// </summary>
        public bool Visible => this.value != null && this.chart != null && this.chart is not (DomSurfaceChart or TPOChart);

        /// <summary>
        /// Gets whether set range chart command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.value != null && this.chart != null;

        /// <summary>
        /// Gets the title of the set range chart command desired to be displayed.
        /// </summary>
        public string VisualName => this.name;

        /// <summary>
        /// Executes the set range chart command.
        /// </summary>
        public void Execute()
        {
            // The range is copied so that later changes to the model's range object do not alter
            // what Undo restores.
            previousValue = new DateTimeRange(chart.Model.Range);
            ChangeRange(this.value);
        }

        private void ChangeRange(DateTimeRange range)
        {
            // The controller applies the range first, so listeners of CallOnRangeChanged see the
            // new range.
            this.chart.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Range), range);
            // Undo and Redo go through this same method, so they also raise the notification.
            this.chart.CallOnRangeChanged();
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
            ChangeRange(previousValue);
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
            // Redo does not take a new snapshot. Undo after Redo restores the range captured by
            // the first Execute.
            ChangeRange(value);
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="SetRangeChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, IsActive, Visible, Enabled, CanUndo and CanRedo report false.
            this.chart = null;
        }
    }
}
