namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController
{
    public class MaskUnit
    {
    }
}
