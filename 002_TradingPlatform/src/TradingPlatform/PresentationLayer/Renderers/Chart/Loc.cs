namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class Loc
    {
        public const string _No_data_available = "_No_data_available";
        public const string _Please_wait_for_loading_data___ = "_Please_wait_for_loading_data___";
    }
}
