namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Edge of the cell a volume histogram grows from.
    /// </summary>
    public enum VolumeColumnAlignment
    {
        Left,
        Right
    }
}
