namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers
{
    public class LevelOptionsTemplateViewController
    {
    }
}
