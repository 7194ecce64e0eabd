/*
 * Returns the volume-analysis group names, the context name, the loaded-error key and the VWAP
 * index separator key from static methods. Each method returns its own name as a fixed literal.
 * Editing a literal changes what every caller receives, while renaming a method does not.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class StringResources
    {
        public static string ClusterGroup() => "ClusterGroup";
        public static string GeneralSettingsGroup() => "GeneralSettingsGroup";
        public static string LeftProfileGroup() => "LeftProfileGroup";
        public static string RightProfileGroup() => "RightProfileGroup";
        public static string StepProfileGroup() => "StepProfileGroup";
        public static string TimeHistogramGroup() => "TimeHistogramGroup";
        public static string TimeStatisticsGroup() => "TimeStatisticsGroup";
        public static string VolumeAnalysisContext() => "VolumeAnalysisContext";
        public static string VolumeAnalysisLoadedError() => "VolumeAnalysisLoadedError";
        public static string VwapGroup() => "VwapGroup";
        public static string VwapIndexSeparator() => "VwapIndexSeparator";
    }
}
