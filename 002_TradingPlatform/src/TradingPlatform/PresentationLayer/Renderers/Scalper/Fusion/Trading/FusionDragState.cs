namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Trading
{
    public enum FusionDragState
    {
    }
}
