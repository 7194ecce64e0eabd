namespace TradingPlatform.PresentationLayer.Renderers
{
    public enum AggregateMethod
    {
    }
}
