/*
 * Hides a chart's info window by setting its display variant to Hidden. Undo sets the
 * SeparateWindow variant, and redo hides the window again.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.InfoWindow
{
    public class HideInfoWindowChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private InfoWindowRenderer infoWindowRenderer;

        public HideInfoWindowChartCommand(InfoWindowRenderer renderer)
        {
            this.infoWindowRenderer = renderer;
        }

        public bool IsActive
        {
            // Reads the renderer's current variant, so the check mark follows changes made
            // anywhere, not just by this command.
            get => infoWindowRenderer != null && infoWindowRenderer.DisplayVariants == DisplayVariants.Hidden;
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
            get => Localization.l_6465_Hide;
        }

        public void Execute()
        {
            // The window is hidden only through the display variant, so the other renderer state
            // is left untouched.
            this.infoWindowRenderer.DisplayVariants = DisplayVariants.Hidden;
        }

        public bool CanUndo()
        {
            // Undo and redo require the renderer to exist and still be alive.
            return infoWindowRenderer != null && infoWindowRenderer.IsAlive;
        }

        public void Undo()
        {
            this.infoWindowRenderer.DisplayVariants = DisplayVariants.SeparateWindow;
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
