namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The overlay's settings texts and their localization context; each value is its own name.
    /// </summary>
    public partial class ChartOverlay
    {
        private const string LocalizationContext = nameof(LocalizationContext);
        private const string SymbolText = nameof(SymbolText);
        private const string ChartText = nameof(ChartText);
        private const string HistoryTypeText = nameof(HistoryTypeText);
        private const string ScaleText = nameof(ScaleText);
        private const string MarkerText = nameof(MarkerText);
    }
}
