namespace TradingPlatform.PresentationLayer.Plugins.Model.Columns
{
    public enum PluginTypeEnum
    {
    }
}
