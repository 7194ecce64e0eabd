/*
 * Toggles short mode of a chart's info window. Execute flips the current flag, so undo and redo
 * simply run it again: each call inverts the state, and two calls return to the starting state.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.InfoWindow
{
    public class InfoWindowShortModeChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private InfoWindowRenderer infoWindowRenderer;

        public InfoWindowShortModeChartCommand(InfoWindowRenderer renderer)
        {
            this.infoWindowRenderer = renderer;
        }

        public bool IsActive
        {
            // Checked whenever short mode is on, whichever command turned it on.
            get => infoWindowRenderer != null && infoWindowRenderer.ShortMode;
        }

        public bool Visible
        {
            get
            {
                return infoWindowRenderer != null;
            }
        }
        public bool Enabled
        {
            get
            {
                return infoWindowRenderer != null;
            }
        }
        public string VisualName
        {
            get => Localization.l_6466_ShortMode;
        }

        public void Execute()
        {
            // Because the flag is flipped rather than set, the result depends on the state at the
            // time of the call. For example, if short mode was turned off elsewhere between
            // execute and undo, undo turns it back on.
            this.infoWindowRenderer.ShortMode = !this.infoWindowRenderer.ShortMode;
        }

        public bool CanUndo()
        {
            // Undo and redo require the renderer to exist and still be alive.
            return infoWindowRenderer != null && infoWindowRenderer.IsAlive;
        }

        public void Undo()
        {
            Execute();
        }

        public bool CanRedo()
        {
            return infoWindowRenderer != null && infoWindowRenderer.IsAlive;
        }

        public void Redo()
        {
            Execute();
        }

        public void Dispose()
        {
            this.infoWindowRenderer = null;
        }
    }
}
