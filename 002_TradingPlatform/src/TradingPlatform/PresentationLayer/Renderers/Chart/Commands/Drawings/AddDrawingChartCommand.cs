using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    /// <summary>
    /// Adds a drawing; redo rebuilds a fresh drawing from the type and settings captured at
    /// construction, keeping the original id.
    /// </summary>
    public class AddDrawingChartCommand : IChartCommand, IUndoRedo
    {
        private IChartDrawingsCollection drawingsCollection;
        private IDrawing drawing;

        private readonly DrawingType drawingType;
        private readonly IList<SettingItem> settings;
        private string idEquals;
        private int idNumber;

        public AddDrawingChartCommand(IChartDrawingsCollection drawingsCollection, IDrawing drawing)
        {
            this.drawingsCollection = drawingsCollection;
            this.drawing = drawing;

            if (this.drawing != null)
            {
                this.drawingType = this.drawing.Type;
                // Type and settings are taken once, here, so later redo does not depend on the
                // original object still existing.
                this.settings = this.drawing.Settings;
            }
        }

        public bool Visible => this.drawingsCollection != null && this.drawing != null;
        public bool Enabled => this.drawingsCollection != null && this.drawing != null;
        public string VisualName => "Adding drawing";

        public void Execute()
        {
            this.drawingsCollection.Add(this.drawing);
            // The id is recorded after the first adding so undo can find the drawing again even
            // after redo replaced the instance, which takes this id back.
            if (this.idEquals == null && this.drawing is DataCacheTool cacheTool)
            {
                this.idEquals = cacheTool.Id;
                this.idNumber = cacheTool.IdNumber;
            }
        }

        public bool CanUndo()
        {
            return this.drawingsCollection is ILifeless { IsAlive: true };
        }

        public void Undo()
        {
            // Looked up by id rather than using the stored reference, because redo creates a new
            // object each time.
            this.drawing = this.drawingsCollection.FindById(this.idEquals);
            if (this.drawing == null)
                return;
            this.drawingsCollection.Remove(this.drawing);
        }

        public bool CanRedo()
        {
            return this.drawingsCollection is ILifeless { IsAlive: true };
        }

        public void Redo()
        {
            // Settings are null only when the command was built without a drawing; then there is
            // nothing to recreate.
            if (this.settings == null)
                return;

            this.drawing = DataCacheTool.Create(this.drawingType);
            this.drawing.Settings = this.settings;

            Execute();
            // The id and its number are restored after adding, so the recreated drawing answers to
            // the same id that later undo and the commands before it look up.
            if (this.idEquals != null && this.drawing is DataCacheTool cacheTool)
            {
                cacheTool.IdNumber = this.idNumber;
                cacheTool.Id = idEquals;
            }
        }

        public void Dispose()
        {
            this.drawingsCollection = null;
            this.drawing = null;
        }
    }
}
