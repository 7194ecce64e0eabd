namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// How a column colours a cell whose value changed: not at all, for a moment after the change
    /// (TransientColouringValue), or by comparison with the previous value until the next change.
    /// </summary>
    public enum ColouringModes
    {
        None,
        TransientColouringValue,
        TransientColouringMovements,
        Previous,
    }
}
