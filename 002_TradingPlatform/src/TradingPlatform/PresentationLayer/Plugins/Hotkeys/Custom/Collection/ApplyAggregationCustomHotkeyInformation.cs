namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    /// <summary>
    /// A hotkey that switches the active chart to an aggregation (time frame) and history range.
    /// </summary>
    public class ApplyAggregationCustomHotkeyInformation : CustomHotkeyInformation
    {
        public ApplyAggregationCustomHotkeyInformation() : base(CustomHotkeysType.ApplyAggregation)
        {
        }

        public HistoryAggregation Aggregation { get; set; }

        /// <summary>
        /// The history range loaded with the aggregation; none keeps the chart's own range.
        /// </summary>
        public DateTimeRange Range { get; set; }

        public override bool HasSettings => true;

        public override bool HasErrors => Aggregation == null;
    }
}
