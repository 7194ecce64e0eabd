namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IExpressionOperand
    {
    }
}
