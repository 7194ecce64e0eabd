namespace LadderCommon
{
    /// <summary>
    /// How a trade object is drawn in its cell.
    /// </summary>
    internal enum TradeObjectDrawModes
    {
        Default,
        Compact
    }
}
