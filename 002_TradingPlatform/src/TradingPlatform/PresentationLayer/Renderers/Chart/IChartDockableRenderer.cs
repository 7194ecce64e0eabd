/*
 * Renderer docking contract: dock style, size and bounding rectangle, all of them settable.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;

    public interface IChartDockableRenderer
    {
        DockStyle Docking { get; set; }
        Size Size { get; set; }
        Rectangle Rectangle { get; set; }
    }
}
