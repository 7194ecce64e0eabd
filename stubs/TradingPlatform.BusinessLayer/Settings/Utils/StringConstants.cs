// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// Keys shared by the chart renderers; each key is its own name.
    /// </summary>
    public static class StringConstants
    {
        public static class BuildActions
        {
            public const string SplitByBarError = nameof(SplitByBarError);
        }

        public static class ChartRenderersCacheItems
        {
            public const string TPOChartProfiles = nameof(TPOChartProfiles);
            public const string LeftTime = nameof(LeftTime);
            public const string RightTime = nameof(RightTime);
            public const string Splitted = nameof(Splitted);
            public const string POCRay = nameof(POCRay);
        }
    }
}
