namespace TradingPlatform.PresentationLayer.Plugins.DatePicker
{
    public class DateTimeCell
    {
    }
}
