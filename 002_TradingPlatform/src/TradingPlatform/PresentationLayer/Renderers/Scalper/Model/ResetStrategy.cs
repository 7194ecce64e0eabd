namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public enum ResetStrategy
    {
    }
}
