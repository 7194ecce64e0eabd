namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    public interface IPositionPriceProvider
    {
    }
}
