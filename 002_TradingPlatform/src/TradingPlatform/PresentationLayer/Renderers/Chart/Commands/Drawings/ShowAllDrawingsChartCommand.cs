/*
 * Undoable command that turns the chart's tools renderer visible. It is enabled only while the
 * renderer is hidden. Execute shows the renderer and calls SelectTool again on every selected
 * tool. Undo hides the renderer, and Redo repeats Execute.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

using TradingPlatform.BusinessLayer.Chart;

/// <summary>
/// Show all drawings command.
/// </summary>
public class ShowAllDrawingsChartCommand : IChartCommand, IUndoRedo
{
    private Chart chart;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShowAllDrawingsChartCommand"/> class.
    /// </summary>
    public ShowAllDrawingsChartCommand(Chart chart)
    {
        this.chart = chart;
    }

    /// <inheritdoc />
    public bool Visible => this.chart?.ToolsRenderer != null;
    /// <inheritdoc />
    public bool Enabled => !this.chart?.ToolsRenderer?.Visible ?? false;
    /// <inheritdoc />
    public string VisualName => StringTable.ShowAllDrawings;

    /// <inheritdoc />
    public void Execute()
    {
        this.chart.ToolsRenderer.Visible = true;

        // SelectTool is called again on each tool in the selected list once the renderer is
        // visible.
        foreach (var selected in this.chart.ToolsRenderer.GetSelectedToolsList())
        {
            selected.SelectTool();
        }
    }

    /// <inheritdoc />
    public bool CanUndo() => !this.chart?.GoingToDispose ?? false;

    /// <inheritdoc />
    public void Undo()
    {
        // Undo does not read any earlier state. It sets hidden directly, which was the state
        // Execute started from, because Enabled requires the renderer to be hidden.
        this.chart.ToolsRenderer.Visible = false;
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
