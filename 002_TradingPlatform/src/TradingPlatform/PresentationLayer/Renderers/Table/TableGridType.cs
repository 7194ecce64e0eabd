namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Type of drawing what describes rows of rows in the table
    /// </summary>
    public enum TableGridType
    {
        /// <summary>
        /// Vertical lines in the table
        /// </summary>
        Vertical,

        /// <summary>
        /// Horizontal lines in the table
        /// </summary>
        Horizontal,

        /// <summary>
        /// Both vertical and horizontal lines
        /// </summary>
        All,

        /// <summary>
        /// There is not any lines in the table
        /// </summary>
        None
    }
}
