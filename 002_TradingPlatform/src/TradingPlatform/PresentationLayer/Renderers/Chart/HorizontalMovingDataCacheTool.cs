namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    // abstract class to define tools which are be able to be moved horizontally

    /// <summary>
    /// Base class for drawings, which could be moved horizontally.
    /// </summary>
    public abstract class HorizontalMovingDataCacheTool : DataCacheTool
    {
    }
}
