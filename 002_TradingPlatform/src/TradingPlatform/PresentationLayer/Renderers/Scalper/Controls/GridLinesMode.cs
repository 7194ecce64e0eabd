namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Which grid lines the ladder draws.
    /// </summary>
    public enum GridLinesMode
    {
        Vertical,
        Horizontal,
        Both
    }
}
