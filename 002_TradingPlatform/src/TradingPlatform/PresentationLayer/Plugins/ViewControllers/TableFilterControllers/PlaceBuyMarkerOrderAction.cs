namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
    public static class PlaceBuyMarkerOrderAction
    {
    }
}
