
/*
 * Volume draw modes for a DOM surface: combined, overlay, mirror or delta.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public enum DomSurfaceVolumeRendererVolumeDrawMode
    {
        Combined,

        Overlay,

        Mirror,

        Delta
    }
}
