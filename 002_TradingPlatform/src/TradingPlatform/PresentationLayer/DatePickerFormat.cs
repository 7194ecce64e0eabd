namespace TradingPlatform.PresentationLayer
{
    public enum DatePickerFormat
    {
    }
}
