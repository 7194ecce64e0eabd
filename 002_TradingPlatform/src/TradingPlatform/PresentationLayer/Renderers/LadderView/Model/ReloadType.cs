namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    /// <summary>
    /// What a column must redo before its next draw.
    /// </summary>
    public enum ReloadType
    {
        None,
        Recalculate,
        Recache
    }
}
