namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    public enum POCIntersectionState
    {
        /// <summary>
        /// POC intersection line start
        /// </summary>
        Started,

        /// <summary>
        /// POC intersection line closed
        /// </summary>
        Closed,

        /// <summary>
        /// Line lies outside the visible area.
        /// </summary>
        OutOfView
    }
}
