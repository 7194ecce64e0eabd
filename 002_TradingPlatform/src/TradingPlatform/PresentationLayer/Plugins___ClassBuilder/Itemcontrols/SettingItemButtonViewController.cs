namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    public class SettingItemButtonViewController
    {
    }
}
