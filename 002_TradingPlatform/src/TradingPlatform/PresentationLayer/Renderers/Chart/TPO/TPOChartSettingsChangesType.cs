/*
 * TPO settings changes by scope: redraw, recalculate, or reload.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public enum TPOChartSettingsChangesType
    {
        RequireRedraw,
        RequireRecalculate,
        RequireReload
    }
}
