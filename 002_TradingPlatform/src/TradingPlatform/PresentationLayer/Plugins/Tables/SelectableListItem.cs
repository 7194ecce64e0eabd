namespace TradingPlatform.PresentationLayer.Plugins.Tables
{
    public class SelectableListItem
    {
    }
}
