namespace TradingPlatform.PresentationLayer
{
    public class Mark
    {
    }
}
