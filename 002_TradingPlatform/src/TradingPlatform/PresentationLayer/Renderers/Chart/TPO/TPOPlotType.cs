namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// Kind of level line of a TPO profile: value area edge, point of control or single prints.
    /// </summary>
    public enum TPOPlotType
    {
        VA,
        POC,
        Singles
    }
}
