/*
 * Toggles the lock state of the drawings hovered or selected in any chart window, and leaves the
 * change itself to the tools renderer.
 */
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class LockSelectedDrawingsChartCommand : IChartCommand, ICheckable
    {
        private Chart chart;

        public bool IsActive
        {
            // Checked only when every hovered or selected tool is locked; a mix of locked and
            // unlocked tools leaves it unchecked.
            get => this.chart?.AllWindowsHoverAndSelectedTools?.All(x => x.Locked) == true;
        }

        public LockSelectedDrawingsChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        public bool Visible => this.chart?.AllWindowsHoverAndSelectedTools?.Any() == true;
        public bool Enabled => this.chart != null;
        public string VisualName
        {
            get
            {
                var count = this.chart?.AllWindowsHoverAndSelectedTools?.Count ?? 0;
                // With more than one tool the caption adds the count, for example 3 tools give the
                // lock text, a space, 3 and the drawings text; a single tool shows the lock text
                // alone.
                return count > 1
                    ? $"{Localization.l_7281_Lock} {count}{Localization.l_4736_Drawings}"
                    : Localization.l_7281_Lock;
            }
        }

        public void Execute()
        {
            this.chart?.ToolsRenderer.ChangeLockStateSelectedTools();
        }

        public void Dispose()
        {
            this.chart = null;
        }
    }
}
