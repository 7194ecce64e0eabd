namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Whether the charts' mouse input is held back (while another part of the platform has it).
    /// </summary>
    public static class ChartInputState
    {
        public static bool IsSuppressed { get; set; }
    }
}
