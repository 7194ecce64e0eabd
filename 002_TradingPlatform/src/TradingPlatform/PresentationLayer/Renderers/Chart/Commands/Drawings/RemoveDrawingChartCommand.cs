/*
 * Removes one drawing from a chart's drawing collection as an undoable step. The constructor keeps
 * the drawing's id, id number, type and settings, because undo does not re-add the removed
 * instance: it creates a new drawing from the type and settings and adds that. Redo looks up
 * whichever instance currently carries the id and removes it.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class RemoveDrawingChartCommand : IChartCommand, IUndoRedo
    {
        private IChartDrawingsCollection drawingsCollection;
        private IDrawing drawing;

        private readonly string idEquals;
        private readonly int idNumber;
        private readonly DrawingType drawingType;
        private readonly IList<SettingItem> settings;

        public RemoveDrawingChartCommand(IChartDrawingsCollection drawingsCollection, IDrawing drawing)
        {
            this.drawingsCollection = drawingsCollection;
            this.drawing = drawing;

            // With a null drawing, settings and id stay unset, so Undo and Redo both return
            // without acting.
            if (this.drawing == null)
                return;

            this.idEquals = drawing.Id;
            // A drawing that is not a DataCacheTool keeps id number 0.
            this.idNumber = (drawing as DataCacheTool)?.IdNumber ?? 0;
            this.drawingType = drawing.Type;
            this.settings = this.drawing.Settings;
        }

        public bool Visible => this.drawingsCollection != null && this.drawing != null;
        public bool Enabled => this.drawingsCollection != null && this.drawing != null;
        public string VisualName => null;

        public void Execute()
        {
            this.drawingsCollection.Remove(this.drawing);
        }

        public bool CanUndo()
        {
            // Undo and redo need a collection that is still alive; a collection that is not
            // ILifeless always gives false.
            return this.drawingsCollection is ILifeless { IsAlive: true };
        }

        public void Undo()
        {
            if (this.settings == null)
                return;

            this.drawing = DataCacheTool.Create(this.drawingType);
            this.drawing.Settings = this.settings;

            this.drawingsCollection.Add(this.drawing);

            // The id and its number are reapplied after adding so a later redo, and the commands
            // before this one, find the recreated drawing by the same id.
            if (!string.IsNullOrEmpty(this.idEquals) && this.drawing is DataCacheTool cacheTool)
            {
                cacheTool.IdNumber = this.idNumber;
                cacheTool.Id = this.idEquals;
            }
        }

        public bool CanRedo()
        {
            return this.drawingsCollection is ILifeless { IsAlive: true };
        }

        public void Redo()
        {
            if (string.IsNullOrEmpty(this.idEquals))
                return;

            // The instance is looked up again because undo put a new instance in place of the
            // original.
            this.drawing = this.drawingsCollection.FindById(this.idEquals);
            Execute();
        }

        public void Dispose()
        {
            this.drawingsCollection = null;
            this.drawing = null;
        }
    }
}
