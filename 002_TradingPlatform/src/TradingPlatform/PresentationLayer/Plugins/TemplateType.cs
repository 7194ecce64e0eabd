namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Kind of object whose default settings and templates are stored.
    /// </summary>
    public enum TemplateType
    {
        Chart,
        ChartIndicator,
        Indicator,
        Tool
    }
}
