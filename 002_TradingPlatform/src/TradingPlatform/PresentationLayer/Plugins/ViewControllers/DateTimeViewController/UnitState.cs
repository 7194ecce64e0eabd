namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController
{
    public enum UnitState
    {
    }
}
