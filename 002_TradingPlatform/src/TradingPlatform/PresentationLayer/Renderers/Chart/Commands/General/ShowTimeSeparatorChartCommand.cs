using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for showing/hiding different type of time separators.
    /// </summary>
    public class ShowTimeSeparatorChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Represents the time scale renderer.
        /// </summary>
        private ChartTimeScaleRenderer timeScaleRenderer;
        /// <summary>
        /// Selects which of the four visibility flags this item reads and toggles.
        /// </summary>
        private readonly DateSeparatorType dateSeparatorType;

        /// <summary>
        /// Represents whether the current chart show day separator is set to true or if show week separator is set to true or if show month separator is set to true or if show year separator is set to true.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Without a renderer no separator can be shown, so the item is unchecked.
                if (this.timeScaleRenderer == null)
                {
                    return false;
                }

                switch (this.dateSeparatorType)
                {
                    case DateSeparatorType.Day:
                        return this.timeScaleRenderer.settings.DaySeparatorsVisibility;

                    case DateSeparatorType.Week:
                        return this.timeScaleRenderer.settings.WeekSeparatorsVisibility;

                    case DateSeparatorType.Month:
                        return this.timeScaleRenderer.settings.MonthSeparatorsVisibility;

                    case DateSeparatorType.Year:
                        return this.timeScaleRenderer.settings.YearSeparatorsVisibility;

                    // None never counts as active.
                    case DateSeparatorType.None:
                        return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ShowTimeSeparatorChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        /// <param name="dateSeparatorType">Desired <see cref="DateSeparatorType"/> setting to change the state of.</param>
        public ShowTimeSeparatorChartCommand(Chart chart, DateSeparatorType dateSeparatorType)
        {
            this.chart = chart;
            // The renderer is captured once. If the container or renderer is missing, the item
            // stays hidden, disabled and unchecked, and a renderer created later is not picked up.
            this.timeScaleRenderer = chart?.windowsContainer?.timeScaleRenderer;
            this.dateSeparatorType = dateSeparatorType;
        }

        /// <summary>
        /// Gets whether show time separator command menu item is visible or not.
        /// </summary>
        public bool Visible => this.timeScaleRenderer != null && this.chart is not OrderFlow.DomSurfaceChart;

        /// <summary>
        /// Gets whether show time separator command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.timeScaleRenderer != null;

        /// <summary>
        /// Gets the title of the show time separator command desired to be displayed.
        /// </summary>
        public string VisualName
        {
            get
            {
                switch (this.dateSeparatorType)
                {
                    case DateSeparatorType.Day:
                        return ll.겛걤();

                    case DateSeparatorType.Week:
                        return ll.겛겱();

                    case DateSeparatorType.Month:
                        return ll.겛걩();

                    case DateSeparatorType.Year:
                        return ll.겛걺();

                    case DateSeparatorType.None:
                        // None has no title.
                        return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Executes the show time separator command.
        /// </summary>
        public void Execute()
        {
            // Toggles the flag rather than setting it. None and unknown values change nothing.
            switch (this.dateSeparatorType)
            {
                case DateSeparatorType.Day:
                    this.timeScaleRenderer.settings.DaySeparatorsVisibility = !this.timeScaleRenderer.settings.DaySeparatorsVisibility;
                    break;

                case DateSeparatorType.Week:
                    this.timeScaleRenderer.settings.WeekSeparatorsVisibility = !this.timeScaleRenderer.settings.WeekSeparatorsVisibility;
                    break;

                case DateSeparatorType.Month:
                    this.timeScaleRenderer.settings.MonthSeparatorsVisibility = !this.timeScaleRenderer.settings.MonthSeparatorsVisibility;
                    break;

                case DateSeparatorType.Year:
                    this.timeScaleRenderer.settings.YearSeparatorsVisibility = !this.timeScaleRenderer.settings.YearSeparatorsVisibility;
                    break;
            }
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
        /// Undo the last action.
        /// </summary>
        public void Undo()
        {
            // Undo and Redo both toggle, so they restore the right state only when they strictly
            // alternate after Execute.
            Execute();
        }

        /// <summary>
        /// Determines whether there are currently any changes to redo.
        /// </summary>
        /// <returns>True when the Redo action can be performed.</returns>
        public bool CanRedo()
        {
            return this.chart?.GoingToDispose == false;
        }

        /// <summary>
        /// Redo the last action.
        /// </summary>
        public void Redo()
        {
            Execute();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ShowTimeSeparatorChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            this.chart = null;
            // Both references are cleared, so the flags report false and Execute would dereference
            // null.
            this.timeScaleRenderer = null;
        }
    }
}
