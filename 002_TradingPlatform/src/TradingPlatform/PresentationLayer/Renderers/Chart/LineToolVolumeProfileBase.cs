namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Base of the line drawings that show a volume profile of the chart's symbol over their
    /// range. The volume analysis set reloads every such drawing of the chart's symbol when the
    /// chart's history is reloaded.
    /// </summary>
    public abstract class LineToolVolumeProfileBase : ToolView
    {
        protected LineToolVolumeProfileBase(DataCacheTool dataCacheTool)
            : base(dataCacheTool)
        {
        }

        /// <summary>
        /// Requests the drawing's volumes again; forceReload skips the cached history.
        /// </summary>
        public abstract void Reload(bool forceReload);
    }
}
