using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for changing the chart style.
    /// </summary>
    public class ChangeStyleChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;
        /// <summary>
        /// The style this command applies. It is fixed at construction so IsActive can compare the
        /// chart against it.
        /// </summary>
        private readonly ChartDrawingType value;
        /// <summary>
        /// Set in Execute so that Undo can restore the style that was active before. Until Execute
        /// has run it holds the enum default.
        /// </summary>
        private ChartDrawingType previousValue;

        /// <summary>
        /// Gets whether the current chart style is the same as the style specified in the constructor.
        /// </summary>
        public bool IsActive => this.chart?.mainPriceRenderer.ChartDrawingType == this.value;

        /// <summary>
        /// Initializes an instance of the <see cref="ChangeStyleChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        /// <param name="style">Style of the chart.</param>
        public ChangeStyleChartCommand(Chart chart, ChartDrawingType style)
        {
            this.chart = chart;
            this.value = style;
        }

        /// <summary>
        /// Gets whether chart style command menu item is visible or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                if (this.chart == null)
                {
                    return false;
                }

                List<ChartDrawingType> allowedStyles = this.chart.Model.GetAllowedStyles();
                // With only one allowed style there is nothing to switch to, so the item is hidden
                // even when this is that style.
                if (allowedStyles.Count == 1)
                {
                    return false;
                }

                // Styles the model does not allow are never offered.
                return allowedStyles.Contains(this.value);
            }
        }

        /// <summary>
        /// Gets whether chart style command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the chart style command desired to be displayed.
        /// </summary>
        public string VisualName => this.value.GetDescription();

        /// <summary>
        /// Executes the chart style command.
        /// </summary>
        public void Execute()
        {
            // This must be read before the controller call changes the model. Reading it
            // afterwards would make Undo reapply the new style.
            this.previousValue = this.chart.Model.ChartDrawingType;
            this.chart.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Style), this.value);
        }

        /// <summary>
        /// Determines whether there are currently any changes to undo
        /// </summary>
        /// <returns>True when the Undo action can be performed</returns>
        public bool CanUndo()
        {
            // A null chart counts as disposing, so undo is refused once Dispose has run.
            return !(this.chart?.GoingToDispose ?? true);
        }

        /// <summary>
        /// Undo the last action
        /// </summary>
        public void Undo()
        {
            this.chart.Controller.ExecuteCommand(new ChartMvcCommand(ModelDataType.Style), this.previousValue);
        }

        /// <summary>
        /// Determines whether there are currently any changes to redo
        /// </summary>
        /// <returns>True when the Redo action can be performed</returns>
        public bool CanRedo()
        {
            return !(this.chart?.GoingToDispose ?? true);
        }

        /// <summary>
        /// Redo the last action
        /// </summary>
        public void Redo()
        {
            // Redo goes through Execute and so captures previousValue again. A later Undo returns
            // to the style that was active when Redo ran.
            this.Execute();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ChangeStyleChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // Clearing the reference makes Visible, Enabled, IsActive, CanUndo and CanRedo report
            // false. Execute, Undo and Redo dereference the chart without a check.
            this.chart = null;
        }
    }
}
