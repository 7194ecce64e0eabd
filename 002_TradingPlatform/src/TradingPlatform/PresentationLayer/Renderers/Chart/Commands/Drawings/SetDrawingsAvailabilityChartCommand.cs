/*
 * Undoable command that switches the hovered and selected drawings that support global
 * availability to one DrawingAvailability value through
 * CompositeToolsCache.SetDrawingAvailability. Execute records the numeric ids of those drawings
 * rather than the objects. Undo and Redo resolve the ids against the renderer's full tool list
 * each time, so drawings removed in between are skipped. Undo applies the other of the two
 * availability values, and Redo applies the configured one again.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

/// <summary>
/// Set availability of the drawing commands.
/// </summary>
public class SetDrawingsAvailabilityChartCommand : IChartCommand, ICheckable, IUndoRedo
{
    private Chart chart;
    private readonly DrawingAvailability availability;
    private CompositeToolsCache drawingsCollection;
    private int[] drawingIds;
    private IDrawing[] undoDrawings;

    /// <inheritdoc />
    public bool IsActive => this.chart?.AllWindowsHoverAndSelectedTools.All(tool => tool.dataCacheTool.SupportGlobalAvailability && tool.dataCacheTool.Availability == this.availability) ?? false;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetDrawingsAvailabilityChartCommand" /> class.
    /// </summary>
    public SetDrawingsAvailabilityChartCommand(Chart chart, DrawingAvailability availability)
    {
        this.chart = chart;
        this.availability = availability;
        // When the chart's drawings are not a CompositeToolsCache, this stays null and the command
        // is hidden and disabled. The chart must be non-null here.
        this.drawingsCollection = this.chart.Drawings as CompositeToolsCache;
    }

    /// <inheritdoc />
    public bool Visible => this.chart?.AllWindowsHoverAndSelectedTools?.Any() == true && this.drawingsCollection != null;
    /// <inheritdoc />
    public bool Enabled => this.chart != null && this.drawingsCollection != null;

    /// <inheritdoc />
    public string VisualName => this.availability == DrawingAvailability.OnlyOnThisSymbol ? StringTable.All : StringTable.OnlyThis;

    /// <inheritdoc />
    public void Execute()
    {
        // Tools that lack SupportGlobalAvailability are dropped. If none remain, drawingIds keeps
        // its earlier value, which is null on a first run, so Undo does nothing.
        var tools = this.chart?.ToolsRenderer.GetHoverAndSelectedToolsList().Where(_ => _.dataCacheTool.SupportGlobalAvailability).ToList();
        if (tools == null || !tools.Any())
            return;

        this.drawingIds = tools.Select(tool => tool.dataCacheTool.IdNumber).ToArray();

        this.Execute(tools.Select(tool => tool.dataCacheTool), this.availability);
    }

    private void Execute(IEnumerable<IDrawing> drawings, DrawingAvailability availability)
    {
        foreach (var drawing in drawings)
        {
            this.drawingsCollection.SetDrawingAvailability(drawing, availability);
        }
    }

    /// <inheritdoc />
    public bool CanUndo() => !this.chart?.GoingToDispose ?? false;

    /// <inheritdoc />
    public void Undo()
    {
        if (this.drawingIds == null)
            return;

        // Storing the result also marks that Undo has run, which Redo checks.
        this.undoDrawings = this.FindDrawings();

        // The undo value is chosen from the configured value, not read from each drawing. For
        // example, a command built with OnlyOnThisSymbol undoes to OnCurrentAndOtherSymbols, and
        // any other value undoes to OnlyOnThisSymbol.
        this.Execute(this.undoDrawings, this.availability == DrawingAvailability.OnlyOnThisSymbol ? DrawingAvailability.OnCurrentAndOtherSymbols : DrawingAvailability.OnlyOnThisSymbol);
    }

    /// <inheritdoc />
    public bool CanRedo() => !this.chart?.GoingToDispose ?? false;

    /// <inheritdoc />
    public void Redo()
    {
        // Redo does nothing until Undo has run. It finds the drawings again, as Undo does: a redo of
        // a drawing's adding in between rebuilds it as a new drawing with the same id.
        if (this.undoDrawings == null)
            return;

        this.Execute(this.FindDrawings(), this.availability);
    }

    /// <summary>
    /// Each id maps to the first tool in AllTools whose IdNumber matches it. Ids with no match are
    /// dropped, so ids {3, 7} with only 7 still present give one drawing. Order follows drawingIds.
    /// </summary>
    private IDrawing[] FindDrawings() =>
        this.drawingIds
            .Select(id => this.chart.ToolsRenderer.AllTools.FirstOrDefault(t => t.dataCacheTool.IdNumber == id))
            .Where(t => t != null)
            .Select(t => t.dataCacheTool)
            .OfType<IDrawing>()
            .ToArray();

    /// <inheritdoc />
    public void Dispose()
    {
        // After this, Visible and Enabled are false, and CanUndo and CanRedo return false.
        this.chart = null;
        this.drawingsCollection = null;
    }
}
