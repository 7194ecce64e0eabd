namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ColumnBaseInformation
    {
    }
}
