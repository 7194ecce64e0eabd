namespace TradingPlatform.PresentationLayer
{
    public class SettingitemPoints
    {
    }
}
