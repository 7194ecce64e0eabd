using j;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Command for settings scale behavior 
    /// </summary>
    public class SetScaleBehaviorChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Works on a window rather than a chart, so liveness is judged by IsAlive and not by
        /// GoingToDispose.
        /// </summary>
        private ChartWindow chartWindow;
        private readonly ChartWindowScaleBehavior behavior;
        /// <summary>
        /// Captured in Execute. Redo does not capture it again.
        /// </summary>
        private ChartWindowScaleBehavior prevBehavior;

        /// <summary>
        /// Initializes an instance of the <see cref="SetScaleBehaviorChartCommand"/> class.
        /// </summary>
        /// <param name="chartWindow">Window of the ploter</param>
        /// <param name="behavior">Desired <see cref="ChartWindowScaleBehavior"/></param>
        public SetScaleBehaviorChartCommand(ChartWindow chartWindow, ChartWindowScaleBehavior behavior)
        {
            this.chartWindow = chartWindow;
            this.behavior = behavior;
        }

        /// <summary>
        /// Gets whether the scale behavior is the same as the setting
        /// </summary>
        public bool IsActive => this.chartWindow != null && this.chartWindow.ScaleBehavior == this.behavior;

        /// <summary>
        /// Gets whether command menu items are visible or not.
        /// </summary>
        public bool Visible => this.chartWindow != null;

        /// <summary>
        /// Gets whether command menu items are enabled or not.
        /// </summary>
        public bool Enabled => this.chartWindow != null;

        /// <summary>
        /// Gets the title of the scale behavior command desired to be displayed.
        /// </summary>
        public string VisualName => this.behavior.GetDescription();

        /// <summary>
        /// Executes the scale behavior command.
        /// </summary>
        public void Execute()
        {
            // Read before Change so that Undo restores the earlier behaviour.
            prevBehavior = chartWindow.ScaleBehavior;
            Change(this.behavior);
        }

        private void Change(ChartWindowScaleBehavior behavior)
        {
            // Assigned directly on the window. No controller command is involved.
            this.chartWindow.ScaleBehavior = behavior;
        }

        /// <summary>
        /// Determines whether there are currently any changes to undo
        /// </summary>
        /// <returns>True when the Undo action can be performed</returns>
        public bool CanUndo()
        {
            // False when the window is null or no longer alive.
            return this.chartWindow?.IsAlive == true;
        }

        /// <summary>
        /// Undo the last action
        /// </summary>
        public void Undo()
        {
            Change(prevBehavior);
        }

        /// <summary>
        /// Determines whether there are currently any changes to redo
        /// </summary>
        /// <returns>True when the Redo action can be performed</returns>
        public bool CanRedo()
        {
            return this.chartWindow?.IsAlive == true;
        }

        /// <summary>
        /// Redo the last action
        /// </summary>
        public void Redo()
        {
            // Reapplies the behaviour without a new snapshot. A later Undo returns to the value
            // captured by Execute.
            Change(behavior);
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="SetScaleBehaviorChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, every flag on the command reports false.
            this.chartWindow = null;
        }
    }
}
