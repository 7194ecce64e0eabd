namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IExpression
    {
    }
}
