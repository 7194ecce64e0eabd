namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.ExpressionControllers
{
    public class ExpressionOperandHelper
    {
    }
}
