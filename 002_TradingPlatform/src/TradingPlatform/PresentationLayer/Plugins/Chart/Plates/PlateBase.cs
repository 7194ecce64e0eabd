namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
    public class PlateBase
    {
    }
}
