namespace TradingPlatform.PresentationLayer
{
    public interface ICurrentSymbol
    {
    }
}
