using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Trading;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering
{
    /// <summary>
    /// State of the ladder while its markers are drawn.
    /// </summary>
    internal class FusionDrawContext
    {
        public FusionDragState DragState { get; set; }
    }
}
