namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
    public static class PlateStrings
    {
    }
}
