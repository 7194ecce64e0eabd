namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IExpressionModelFactory
    {
    }
}
