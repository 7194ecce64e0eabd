namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IExpressionList
    {
    }
}
