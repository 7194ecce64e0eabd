namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    /// <summary>
    /// Sort key for scalper orders.
    /// </summary>
    public enum ScalperOrderComparerType
    {
        /// <summary>
        /// Compare orders by submit time
        /// </summary>
        ByTime,
        /// <summary>
        /// Compare orders by id
        /// </summary>
        ById
    }
}
