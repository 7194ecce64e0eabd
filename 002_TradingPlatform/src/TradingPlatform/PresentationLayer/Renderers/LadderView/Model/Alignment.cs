namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    /// <summary>
    /// Edge of a cell a histogram grows from.
    /// </summary>
    internal enum Alignment
    {
        Left,
        Right
    }
}
