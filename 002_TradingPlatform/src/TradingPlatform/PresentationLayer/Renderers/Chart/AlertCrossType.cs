namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum AlertCrossType
    {
        /// <summary>
        /// Cross fires on any crossing; the other two only in that direction.
        /// </summary>
        None,
        Cross,
        CrossAbove,
        CrossBelow
    }

    /// <summary>
    /// Side the alert label is drawn on.
    /// </summary>
    public enum AlertLabelPositionSide
    {
        Left,
        Right
    }

    /// <summary>
    /// What happens to an alert after it triggers.
    /// </summary>
    public enum AlertPostExecutionType
    {
        /// <summary>
        /// Do nothing
        /// </summary>
        None,

        /// <summary>
        /// Disable Alert
        /// </summary>
        Disable,

        /// <summary>
        /// Remove Alert
        /// </summary>
        Remove
    }
}
