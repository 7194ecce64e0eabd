namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ListViewController
    {
    }
}
