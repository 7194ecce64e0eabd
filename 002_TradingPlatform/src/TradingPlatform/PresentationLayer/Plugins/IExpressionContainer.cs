namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IExpressionContainer
    {
    }
}
