namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Which orders' P/L a time-in-trade reminder watches.
    /// </summary>
    public enum TimeInTradePlDirection
    {
        All = 0,
        Long = 1,
        Short = 2,
    }
}
