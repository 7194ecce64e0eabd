namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    public enum VolumeColumnAlignment
    {
    }
}
