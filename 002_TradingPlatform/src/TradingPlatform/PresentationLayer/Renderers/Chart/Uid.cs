namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class Uid
    {
        public const string 符doubleDot = "符doubleDot";
    }
}
