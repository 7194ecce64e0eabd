/*
 * Hides every drawing on a chart by switching off its tools renderer and unselecting the selected
 * tools. Undo only switches the renderer back on, so the selection stays cleared, while redo
 * repeats the whole hide.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class HideAllDrawingsChartCommand : IChartCommand, IUndoRedo
    {
        private Chart chart;

        public HideAllDrawingsChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        public bool Visible => this.chart?.ToolsRenderer != null;
        /// <summary>
        /// Enabled only while drawings are shown, so the hide is not offered twice.
        /// </summary>
        public bool Enabled => this.chart?.ToolsRenderer?.Visible == true;
        public string VisualName => Localization.l_8175_HideAll;

        public void Execute()
        {
            this.chart.ToolsRenderer.Visible = false;

            // Each selected tool is marked unselected, so no hidden drawing remains selected.
            var selectedToolsList = this.chart.ToolsRenderer.GetSelectedToolsList();
            foreach (var tool in selectedToolsList)
            {
                tool.Selection.MarkUnselected();
            }
        }

        public bool CanUndo()
        {
            // A null chart gives false here, as does a chart that is about to be disposed.
            return this.chart?.GoingToDispose == false;
        }

        public void Undo()
        {
            this.chart.ToolsRenderer.Visible = true;
        }

        public bool CanRedo()
        {
            return this.chart?.GoingToDispose == false;
        }

        public void Redo()
        {
            Execute();
        }

        public void Dispose()
        {
            this.chart = null;
        }
    }
}
