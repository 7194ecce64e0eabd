/*
 * Supplies the chart renderers' setting names, option names, labels and prefixes as static methods
 * that each return a fixed string literal, so repeated calls yield equal strings that callers can
 * compare by value. For nearly every member the returned text is the method's own name; four
 * setting-name methods return a different text. Callers receive only the text, so renaming a
 * method leaves every value unchanged, while editing a literal changes the key all callers see.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself, but the names of settings that ImbalanceCluster and the
    /// histogram's settings (VolumeProfileHistogramSettings) write, which are those settings' names; the glyphs of the
    /// missing icon font are blank.
    /// </summary>
    public static class RendererStrings
    {
        /// <summary>
        /// AltVolumeColoringKey and VolumeColoringKey are separate texts, so the two coloring keys
        /// never compare equal.
        /// </summary>
        public static string AltVolumeColoringKey() => "AltVolumeColoringKey";
        public static string BackColorLabel() => "BackColorLabel";
        public static string BackgroundSettingName() => "BackgroundSettingName";
        public static string BackgroundText() => "BackgroundText";
        public static string BuyArrowIcon() => "";
        public static string BuyColorLabel() => "BuyColorLabel";
        public static string ClusterDeltaPrefix() => "ClusterDeltaPrefix";
        public static string ClusterVolumePrefix() => "ClusterVolumePrefix";
        public static string ColorFormatText() => "ColorFormatText";
        public static string CustomColoring() => "CustomColoring";
        public static string DataSource1SettingName() => "DataSource1SettingName";
        public static string DataSource1Text() => "DataSource1Text";
        public static string DataSource2SettingName() => "DataSource2SettingName";
        public static string DataSource2Text() => "DataSource2Text";
        public static string DeltaChangePrefix() => "DeltaChangePrefix";
        public static string DeltaColoring() => "DeltaColoring";
        public static string DeltaColorsSettingName() => "DeltaColorsSettingName";
        public static string DeltaColorsText() => "DeltaColorsText";
        /// <summary>
        /// One of the four members whose text differs from the method name: it returns
        /// "DeltaDefaultColor", so a text search for the method's name will not find the key's
        /// value.
        /// </summary>
        public static string DeltaHistogramColorsSettingName() => "DeltaDefaultColor";
        /// <summary>
        /// SingleViewType, DoubleViewType and ImbalanceViewType return distinct texts, so a caller
        /// comparing a view-type text against them can tell all three apart.
        /// </summary>
        public static string DoubleViewType() => "DoubleViewType";
        public static string ForcedAggregationSettingName() => "ForcedAggregationSettingName";
        public static string ForcedAggregationText() => "ForcedAggregationText";
        public static string GridSettingName() => "GridSettingName";
        public static string GridText() => "GridText";
        public static string HighlightMaxSettingName() => "HighlightMaxSettingName";
        public static string HighlightMaxText() => "HighlightMaxText";
        public static string HighRatioPrefix() => "HighRatioPrefix";
        public static string HistogramColoring() => "HistogramColoring";
        /// <summary>
        /// The ten hidden-setting names are listed in text order (1, 10, 2, … 9), and each returns
        /// the name with its own number. For example, HistogramHiddenSettingName10 returns the text
        /// ending in 10.
        /// </summary>
        public static string HistogramHiddenSettingName1() => "HistogramHiddenSettingName1";
        public static string HistogramHiddenSettingName10() => "HistogramHiddenSettingName10";
        public static string HistogramHiddenSettingName2() => "HistogramHiddenSettingName2";
        public static string HistogramHiddenSettingName3() => "HistogramHiddenSettingName3";
        public static string HistogramHiddenSettingName4() => "HistogramHiddenSettingName4";
        public static string HistogramHiddenSettingName5() => "HistogramHiddenSettingName5";
        public static string HistogramHiddenSettingName6() => "HistogramHiddenSettingName6";
        public static string HistogramHiddenSettingName7() => "HistogramHiddenSettingName7";
        public static string HistogramHiddenSettingName8() => "HistogramHiddenSettingName8";
        public static string HistogramHiddenSettingName9() => "HistogramHiddenSettingName9";
        public static string ImbalanceViewType() => "ImbalanceViewType";
        public static string LowRatioPrefix() => "LowRatioPrefix";
        public static string MaxBorderSettingName() => "MaxBorderSettingName";
        public static string MaxBorderText() => "MaxBorderText";
        public static string MaxColorsSettingName() => "MaxColorsSettingName";
        public static string MaxColorsText() => "MaxColorsText";
        public static string NeutralArrowIcon() => "";
        public static string NoneColoring() => "NoneColoring";
        /// <summary>
        /// The two POC type options return distinct texts. Any added option needs its own distinct
        /// literal, because members that return equal text cannot be told apart by callers.
        /// </summary>
        public static string PocTypeFirstOption() => "PocTypeFirstOption";
        public static string PocTypeSecondOption() => "PocTypeSecondOption";
        public static string PocTypeSettingName() => "PocTypeSettingName";
        public static string PocTypeText() => "PocTypeText";
        public static string RegularColorSettingName() => "RegularColorSettingName";
        public static string RegularColorText() => "RegularColorText";
        public static string RendererTitle() => "RendererTitle";
        public static string SelectedItemText() => "SelectedItemText";
        public static string SellArrowIcon() => "";
        public static string SellColorLabel() => "SellColorLabel";
        /// <summary>
        /// Returns "ImbalanceLevel_ShowImbalanceZones", a prefixed text unlike its method name, so
        /// the key and the method name differ in any search.
        /// </summary>
        public static string ShowImbalanceZonesSettingName() => "ImbalanceLevel_ShowImbalanceZones";
        public static string SingleViewType() => "SingleViewType";
        public static string TextColorLabel() => "TextColorLabel";
        public static string TimeAggregationName() => "TimeAggregationName";
        public static string TradesColoring() => "TradesColoring";
        public static string TradesColorSettingName() => "TradesColorSettingName";
        /// <summary>
        /// Returns "TradeColor" rather than its method name. TradesColorSettingName above keeps its
        /// own different text, so the two never yield the same key.
        /// </summary>
        public static string TradesHistogramColorSettingName() => "TradeColor";
        public static string ViewTypeSettingName() => "ViewTypeSettingName";
        public static string ViewTypeText() => "ViewTypeText";
        public static string VisibleSettingFormat() => "VisibleSettingFormat";
        public static string VisibleSettingName() => "VisibleSettingName";
        public static string VolumeAggregationNotSupported() => "VolumeAggregationNotSupported";
        public static string VolumeColoringKey() => "VolumeColoringKey";
        public static string VolumeColorSettingName() => "VolumeColorSettingName";
        /// <summary>
        /// Returns "VolumeColor", which differs from VolumeColorSettingName's text, so these two
        /// members also stay separate keys.
        /// </summary>
        public static string VolumeHistogramColorSettingName() => "VolumeColor";
    }
}
