namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Base of the horizontal line drawings that show the volume traded at their price. The
    /// volume analysis set reloads every such drawing of the chart's symbol when the chart's
    /// history is reloaded.
    /// </summary>
    public abstract class LineToolHorizontalVolume : ToolView
    {
        protected LineToolHorizontalVolume(DataCacheTool dataCacheTool)
            : base(dataCacheTool)
        {
        }

        /// <summary>
        /// Requests the volume at the line's price again; forceReload skips the cached history.
        /// </summary>
        public abstract void Reload(bool forceReload);
    }
}
