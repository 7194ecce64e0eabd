namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Separators the chart draws between a label and its value.
    /// </summary>
    public static class Uid
    {
        public const string 符doubleDot = ": ";
    }
}
