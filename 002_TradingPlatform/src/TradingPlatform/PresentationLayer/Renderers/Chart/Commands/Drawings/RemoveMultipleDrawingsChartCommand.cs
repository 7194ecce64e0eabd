/*
 * Removes either all drawings on a chart or the current selection as one undoable step. Execute
 * chooses the tools, saves each one's id number, type and settings in a PropertyStore and removes
 * them from the chart's drawings. Undo creates new drawings from those stores and remembers them,
 * and redo removes exactly those recreated instances.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class RemoveMultipleDrawingsChartCommand : IChartCommand, IUndoRedo
    {
        private Chart chart;
        private readonly bool removeAll;

        /// <summary>
        /// Filled by Execute and null before it, in which case Undo does nothing.
        /// </summary>
        private List<PropertyStore> removedTools;
        /// <summary>
        /// Holds the instances created by the last Undo; until an undo has run it is null and Redo
        /// does nothing.
        /// </summary>
        private List<IDrawing> redoDrawings;

        public RemoveMultipleDrawingsChartCommand(Chart chart, bool removeAll)
        {
            this.chart = chart;
            this.removeAll = removeAll;
        }

        /// <summary>
        /// With removeAll the command is visible when at least one non-null tool exists; otherwise
        /// it is visible when something is hovered or selected in any window.
        /// </summary>
        public bool Visible => this.removeAll ? this.chart?.ToolsRenderer?.AllTools?.Any(x => x != null) == true : this.chart?.AllWindowsHoverAndSelectedTools?.Any() == true;
        public bool Enabled => true;
        public string VisualName
        {
            get
            {
                // For more than one tool the caption is joined directly from the delete text, the
                // count and the drawings text, for example 4 tools give the delete text, 4, then
                // the drawings text, with no separator added here.
                if (!this.removeAll)
                    return this.chart.AllWindowsHoverAndSelectedTools.Count > 1
                        ? Localization.l_4735_Delete + chart.AllWindowsHoverAndSelectedTools.Count.ToString() + Localization.l_4736_Drawings
                        : Localization.l_8194_RemoveDrawing;

                return Localization.l_3626_DeleteAll;
            }
        }

        public void Execute()
        {
            ToolView[] deletingTools;
            if (this.removeAll)
            {
                deletingTools = this.chart.ToolsRenderer.AllTools.Where(a => a != null).ToArray();
            }
            else
            {
                // Selected tools take precedence over hovered ones. If any tool is selected, only
                // the selected tools are removed, for example 2 selected and 1 hovered removes the
                // 2. With none selected, every hovered tool is removed.
                SelectionState removingState = this.chart.ToolsRenderer.AllTools.Any(a => a != null && a.Selection.CurrentState == SelectionState.Selected)
                    ? SelectionState.Selected
                    : SelectionState.Hovered;
                deletingTools = this.chart.ToolsRenderer.AllTools.Where(a => a != null && a.Selection.CurrentState == removingState).ToArray();
            }

            // The snapshots are taken before removal, while each drawing is still as it appears on
            // the chart.
            this.removedTools = deletingTools.Select(a => new PropertyStore(a.dataCacheTool)).ToList();

            foreach (var tool in deletingTools)
            {
                this.chart.Drawings.Remove(tool.dataCacheTool);
            }
        }

        public bool CanUndo()
        {
            return this.chart?.GoingToDispose == false;
        }

        public void Undo()
        {
            if (this.removedTools == null)
                return;

            this.redoDrawings = new List<IDrawing>();

            foreach (var restoreTool in this.removedTools)
            {
                var tool = DataCacheTool.Create(restoreTool.Type);
                tool.Settings = restoreTool.Settings;
                this.chart.Drawings.Add(tool);

                this.redoDrawings.Add(tool);
                // The id number is set after Add, so the stored number is the value the drawing
                // keeps once it has been added.
                tool.IdNumber = restoreTool.IdNumber;
            }
        }

        public bool CanRedo()
        {
            return this.chart?.GoingToDispose == false;
        }

        public void Redo()
        {
            if (this.redoDrawings == null)
                return;

            foreach (var tool in this.redoDrawings)
            {
                this.chart.Drawings.Remove(tool);
            }
        }

        public void Dispose()
        {
            this.chart = null;
        }

        /// <summary>
        /// Holds what Undo needs to rebuild a removed drawing: its id number, its type and its
        /// settings list.
        /// </summary>
        private class PropertyStore
        {
            public int IdNumber { get; }
            public DrawingType Type { get; }
            public IList<SettingItem> Settings { get; }

            public PropertyStore(DataCacheTool toolProperties)
            {
                this.IdNumber = toolProperties.IdNumber;
                this.Type = toolProperties.Type;
                this.Settings = toolProperties.Settings;
            }
        }
    }
}
