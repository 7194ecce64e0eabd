namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.ExpressionControllers
{
    public static class DOM_ELEMENTS
    {
    }
}
