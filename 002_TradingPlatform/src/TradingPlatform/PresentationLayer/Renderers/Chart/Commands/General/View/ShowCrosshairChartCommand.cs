using j;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View
{
    /// <summary>
    /// Represents a command for showinbg crosshair;
    /// </summary>
    public class ShowCrosshairChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Represents the first chart with crosshair visible.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Only the price line is checked. The time line is assumed to match it.
        /// </summary>
        public bool IsActive => chart?.crossHairRenderer?.ShowTrackPriceLine == true;

        /// <summary>
        /// Initializes an instance of the <see cref="ShowCrosshairChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of the <see cref="Chart"/> class.</param>
        public ShowCrosshairChartCommand(Chart chart)
        {
            // Visible is false for DOM surface charts, while Enabled checks only for a chart.
            this.chart = chart;
        }

        /// <summary>
        /// Gets whether crosshair visiblity command menu items are visible or not.
        /// </summary>
        public bool Visible => this.chart != null && this.chart is not DomSurfaceChart;

        /// <summary>
        /// Gets whether crosshair visiblity command menu items are enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the show crosshair command desired to be displayed.
        /// </summary>
        public string VisualName => ll.겛겇();

        /// <summary>
        /// Executes the crosshair visibility command.
        /// </summary>
        public void Execute()
        {
             // Both lines are set to the inverse of the price line. If they had drifted apart,
             // this brings them back in step.
             this.chart.crossHairRenderer.ShowTrackPriceLine = this.chart.crossHairRenderer.ShowTrackTimeLine = !this.chart.crossHairRenderer.ShowTrackPriceLine;
        }

        /// <summary>
        /// Determines whether there are currently any changes to undo.
        /// </summary>
        /// <returns>True when the Undo action can be performed.</returns>
        public bool CanUndo()
        {
            return this.chart?.GoingToDispose == false;
        }

        /// <summary>
        /// Undo the last action
        /// </summary>
        public void Undo()
        {
            // Undo and Redo both toggle, so they cancel out only when they alternate.
            this.Execute();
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
            this.Execute();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ShowCrosshairChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible, Enabled, IsActive, CanUndo and CanRedo report false.
            this.chart = null;
        }
    }
}
