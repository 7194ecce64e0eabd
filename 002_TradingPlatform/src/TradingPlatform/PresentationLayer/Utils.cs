namespace TradingPlatform.PresentationLayer
{
    public static class Utils
    {
    }
}
