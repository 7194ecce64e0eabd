namespace TradingPlatform.PresentationLayer.Exporting
{
    public interface IExporter
    {
    }
}
