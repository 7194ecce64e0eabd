/*
 * Records one move of a drawing as an undoable step. Execute copies the drawing's points and
 * registers its view as moving on the tool renderer. CancelExecuting runs when the gesture ends:
 * it finishes the move, unregisters the view and copies the final points. Undo and redo look the
 * drawing up again by the id captured in the constructor and write back the earlier or later
 * points, so they still work if the collection now holds a different instance under that id.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class MovingDrawingsChartCommand : ILongRunningChartCommand, IUndoRedo
    {
        private IChartDrawingsCollection drawingsCollection;
        private ChartToolRenderer toolRenderer;
        private ToolView movingTool;
        private DataCacheTool tool;
        private readonly bool isBegin;
        private readonly string idEquals;
        private double[][] undoTEmpPoint;
        private double[][] redoTempPoint;

        public MovingDrawingsChartCommand(IChartDrawingsCollection drawingsCollection, ChartToolRenderer toolRenderer, ToolView movingTool, bool isBegin)
        {
            this.drawingsCollection = drawingsCollection;
            this.toolRenderer = toolRenderer;
            this.movingTool = movingTool;
            // The id is read once here. Without a tool it stays null, and Undo and Redo then
            // return without acting.
            this.tool = movingTool?.dataCacheTool;
            this.isBegin = isBegin;
            this.idEquals = this.tool?.Id;
        }

        /// <summary>
        /// Only the command created for the start of a move (isBegin) is offered to the user.
        /// </summary>
        public bool Visible => this.isBegin && this.toolRenderer != null && this.movingTool != null;
        public bool Enabled => this.isBegin && this.toolRenderer != null && this.movingTool != null;
        public string VisualName => Localization.l_8305_Moving;

        public void Execute()
        {
            // The points are copied before the view joins MovingTools, so they hold the position
            // from before any drag.
            this.undoTEmpPoint = this.movingTool.dataCacheTool.CopyPoints();
            this.toolRenderer.MovingTools.Add(this.movingTool);
        }

        public bool CancelExecuting(CancelReason reason)
        {
            // A drag (the tool moved past its start distance) or a press on one of its points
            // finishes through ProcessMoveFinish, a plain click through ProcessClick (an order's
            // plate sends its change only from the former); both then deactivate and leave the
            // moving set.
            if (this.movingTool.MovementState.Moving || this.movingTool.MovementState.SelectedPointIndex != -1)
            {
                this.movingTool.ProcessMoveFinish();
            }
            else
            {
                this.movingTool.ProcessClick();
            }

            this.movingTool.ProcessDeactivate();
            this.toolRenderer.MovingTools.Remove(this.movingTool);
            // The points are copied after the finishing calls, so redo replays the final position,
            // including whatever ProcessMoveFinish or ProcessClick changed.
            this.redoTempPoint = this.movingTool.dataCacheTool.CopyPoints();
            return true;
        }

        public bool CanUndo()
        {
            // Requires a captured tool whose type is not the default DrawingType value.
            return this.tool != null && this.tool.Type != default(DrawingType);
        }

        public void Undo()
        {
            if (string.IsNullOrEmpty(this.idEquals))
                return;

            this.tool = this.drawingsCollection.FindById(this.idEquals) as DataCacheTool;
            if (this.tool != null)
                this.tool.Points = undoTEmpPoint;
        }

        public bool CanRedo()
        {
            return this.tool != null && this.tool.Type != default(DrawingType);
        }

        public void Redo()
        {
            if (string.IsNullOrEmpty(this.idEquals))
                return;

            this.tool = this.drawingsCollection.FindById(this.idEquals) as DataCacheTool;

            if (this.tool != null)
                this.tool.Points = redoTempPoint;
        }

        public void Dispose()
        {
            this.toolRenderer = null;
            this.movingTool = null;
            this.tool = null;
        }
    }
}
