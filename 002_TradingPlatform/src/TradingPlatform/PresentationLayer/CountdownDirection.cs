namespace TradingPlatform.PresentationLayer
{
    public enum CountdownDirection
    {
    }
}
