namespace TradingPlatform.PresentationLayer.Plugins
{
    public class GroupActionInfo
    {
    }
}
