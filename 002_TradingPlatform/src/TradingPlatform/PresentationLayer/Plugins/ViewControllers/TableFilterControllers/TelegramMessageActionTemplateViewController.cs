namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
    public class TelegramMessageActionTemplateViewController
    {
    }
}
