namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface IAccountableRenderer
    {
    }
}
