/*
 * Undoable command that replaces one drawing's settings list. Execute keeps the drawing's current
 * list as the undo value and then assigns the new list. Undo and Redo look the drawing up again in
 * the collection by the id taken at construction, so they act on whatever object holds that id at
 * the time. Both are offered only while the collection implements ILifeless and reports IsAlive.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

/// <summary>
/// Set settings of the drawing command.
/// </summary>
public class SetDrawingSettingsChartCommand : IChartCommand, IUndoRedo
{
    private IChartDrawingsCollection drawingsCollection;
    private IDrawing drawing;
    private readonly IList<SettingItem> settings;
    private readonly string id;
    private IList<SettingItem> undo;

    /// <summary>
    /// Initializes a new instance of the <see cref="SetDrawingSettingsChartCommand"/> class.
    /// </summary>
    public SetDrawingSettingsChartCommand(IChartDrawingsCollection drawingsCollection, IDrawing drawing, IList<SettingItem> settings)
    {
        this.drawingsCollection = drawingsCollection;
        this.drawing = drawing;
        this.settings = settings;
        // The id is read once here. When no drawing was given it is null, and Undo and Redo then
        // return at once.
        this.id = this.drawing?.Id;
    }

    /// <inheritdoc />
    public bool Visible => this.drawingsCollection != null && this.drawing != null && this.settings != null;
    /// <inheritdoc />
    public bool Enabled => this.drawingsCollection != null && this.drawing != null && this.settings != null;
    /// <inheritdoc />
    public string VisualName => StringTable.DrawingMode;

    /// <inheritdoc />
    public void Execute()
    {
        if (this.drawing == null)
            return;

        // The list returned by the getter is kept before the setter runs, and Undo assigns it
        // back.
        this.undo = this.drawing.Settings;
        this.drawing.Settings = this.settings;
    }

    /// <inheritdoc />
    public bool CanUndo() => (this.drawingsCollection as ILifeless)?.IsAlive == true;

    /// <inheritdoc />
    public void Undo()
    {
        // A null undo list means Execute returned early, so there is nothing to restore.
        if (this.undo == null || string.IsNullOrEmpty(this.id))
            return;

        // The stored reference is replaced by a fresh lookup. A drawing no longer in the
        // collection leaves it null and stops here.
        this.drawing = this.drawingsCollection.FindById(this.id);
        if (this.drawing == null)
            return;

        this.drawing.Settings = this.undo;
    }

    /// <inheritdoc />
    public bool CanRedo() => (this.drawingsCollection as ILifeless)?.IsAlive == true;

    /// <inheritdoc />
    public void Redo()
    {
        if (string.IsNullOrEmpty(this.id))
            return;

        this.drawing = this.drawingsCollection.FindById(this.id);
        // Execute captures the undo list again from the drawing that was found. If FindById
        // returned null, Execute changes nothing.
        this.Execute();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.drawingsCollection = null;
        this.drawing = null;
    }
}
