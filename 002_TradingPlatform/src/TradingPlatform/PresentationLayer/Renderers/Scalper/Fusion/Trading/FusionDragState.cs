namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Trading
{
    /// <summary>
    /// What the fusion ladder is dragging.
    /// </summary>
    public enum FusionDragState
    {
        None,
        Dragging
    }
}
