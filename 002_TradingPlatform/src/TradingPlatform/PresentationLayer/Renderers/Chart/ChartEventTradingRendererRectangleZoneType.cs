namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Kind of area of an event-trading item; a click on a zone acts by its kind.
    /// </summary>
    public enum ChartEventTradingRendererRectangleZoneType
    {
        None,
        YesZone,
        NoZone,
        YesCloseZone,
        NoCloseZone
    }
}
