namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// One field of the chart's info window: its labels, whether it is shown, and its value for a
    /// bar.
    /// </summary>
    public interface IInfoWindowMenuItem
    {
        string Id { get; }

        bool Visible { get; set; }

        string LocatizedLongLabel { get; }

        string LocalizedShortLabel { get; }

        void Localize();

        /// <summary>
        /// The value for the bar at index; the placeholder when there is none.
        /// </summary>
        string GetFormattedValue(int index, bool useShortFormat);
    }
}
