namespace 걼
{
    /// <summary>
    /// Screen data a renderer caches with a bar of the chart's series cache
    /// (ChartCashItemSeriesCacheScreenData.cacheData); nothing reads it yet.
    /// </summary>
    internal sealed class 걼걺
    {
    }
}
