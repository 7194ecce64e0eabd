namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Describes types of rows dragging
    /// </summary>
    public enum TableDragRowType
    {
        /// <summary>
        /// Normal dragging
        /// </summary>
        Replacing,

        /// <summary>
        /// Row will be inserted
        /// </summary>
        Inserting
    }
}
