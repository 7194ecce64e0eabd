namespace TradingPlatform.PresentationLayer.Plugins
{
    public class PanelSettingsPlugin
    {
    }
}
