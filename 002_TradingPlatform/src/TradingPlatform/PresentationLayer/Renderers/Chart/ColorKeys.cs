namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class ColorKeys
    {
        public const string VolumeAnalysis_CurMonth_Item_Color = "VolumeAnalysis_CurMonth_Item_Color";
        public const string VolumeAnalysis_Current_Day_Item_Color = "VolumeAnalysis_Current_Day_Item_Color";
        public const string VolumeAnalysis_CurrentMonth_Item_Color = "VolumeAnalysis_CurrentMonth_Item_Color";
        public const string VolumeAnalysis_CurrentWeek_Item_Color = "VolumeAnalysis_CurrentWeek_Item_Color";
        public const string VolumeAnalysis_CurrentWeekDays_Item_Color = "VolumeAnalysis_CurrentWeekDays_Item_Color";
        public const string VolumeAnalysis_LastContract_Item_Color = "VolumeAnalysis_LastContract_Item_Color";
        public const string VolumeAnalysis_LastWeek_Item_Color = "VolumeAnalysis_LastWeek_Item_Color";
        public const string VolumeAnalysis_PreviousWeek_Item_Color = "VolumeAnalysis_PreviousWeek_Item_Color";
        public const string VolumeAnalysis_PreviousWeekDays_Item_Color = "VolumeAnalysis_PreviousWeekDays_Item_Color";
        public const string VolumeAnalysis_PrevMonth_Item_Color = "VolumeAnalysis_PrevMonth_Item_Color";
        public const string VolumeAnalysis_WeekBeforePrev_Item_Color = "VolumeAnalysis_WeekBeforePrev_Item_Color";
        public const string VolumeAnalysis_Yesterday_Item_Color = "VolumeAnalysis_Yesterday_Item_Color";
    }
}
