namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Describes state of checkable element
    /// </summary>
    public enum CheckState
    {
        /// <summary>
        /// Element is unchecked (analog of false)
        /// </summary>
        Unchecked,

        /// <summary>
        /// Element is checked (analog of true)
        /// </summary>
        Checked,

        /// <summary>
        /// Not defined
        /// </summary>
        Indeterminate
    }
}
