namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public interface IColcItem
    {
    }
}
