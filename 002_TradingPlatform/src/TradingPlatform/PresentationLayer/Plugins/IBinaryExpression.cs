namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IBinaryExpression
    {
    }
}
