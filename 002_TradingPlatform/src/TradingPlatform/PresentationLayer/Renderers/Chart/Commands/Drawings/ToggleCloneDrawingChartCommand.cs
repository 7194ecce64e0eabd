namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

using TradingPlatform.BusinessLayer.Chart;

/// <summary>
/// Toggle drawing clone mode.
/// </summary>
public class ToggleCloneDrawingChartCommand : ILongRunningChartCommand, IUndoRedo
{
    private Chart chart;

    /// <summary>
    /// Initializes a new instance of the <see cref="ToggleCloneDrawingChartCommand"/> class.
    /// </summary>
    public ToggleCloneDrawingChartCommand(Chart chart)
    {
        this.chart = chart;
    }

    /// <inheritdoc />
    public bool Visible => this.chart != null;
    /// <inheritdoc />
    public bool Enabled => this.chart != null;
    /// <inheritdoc />
    public string VisualName => StringTable.Clone;

    /// <inheritdoc />
    public void Execute()
    {
        // Execute, Undo and Redo all just flip the flag, so undo only reverses correctly when it
        // is paired with one Execute.
        this.chart.ToolsRenderer.CloneMode = !this.chart.ToolsRenderer.CloneMode;
    }

    /// <inheritdoc />
    public bool CancelExecuting(CancelReason reason)
    {
        // Cancelling always turns clone mode off, no matter what state it is in.
        this.chart.ToolsRenderer.CloneMode = false;

        return true;
    }

    /// <inheritdoc />
    public bool CanUndo() => !this.chart?.GoingToDispose ?? false;

    /// <inheritdoc />
    public void Undo()
    {
        this.Execute();
    }

    /// <inheritdoc />
    public bool CanRedo() => !this.chart?.GoingToDispose ?? false;

    /// <inheritdoc />
    public void Redo()
    {
        this.Execute();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.chart = null;
    }
}
