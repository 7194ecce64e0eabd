namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public static class TableResources
    {
        public const string Filter = "Filter";
    }
}
