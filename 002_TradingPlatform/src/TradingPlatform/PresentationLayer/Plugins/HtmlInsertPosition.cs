namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Where an inserted template goes relative to its target element.
    /// </summary>
    public enum HtmlInsertPosition
    {
        AfterBegin,
        BeforeEnd,
    }
}
