/*
 * Twelve colour constants, each an HTML hex colour in #RRGGBB form with two hex digits per red,
 * green and blue channel. Being consts, the values are inlined wherever they are used.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Colours of the volume analysis tool's lines, which the tool reads as HTML colours.
    /// </summary>
    public static class ColorKeys
    {
        /// <summary>
        /// CurMonth and CurrentMonth are two separate constants with different colours. Changing
        /// one does not change the other.
        /// </summary>
        public const string VolumeAnalysis_CurMonth_Item_Color = "#9370DB";
        public const string VolumeAnalysis_Current_Day_Item_Color = "#FFD700";
        public const string VolumeAnalysis_CurrentMonth_Item_Color = "#BA55D3";
        public const string VolumeAnalysis_CurrentWeek_Item_Color = "#FFA500";
        public const string VolumeAnalysis_CurrentWeekDays_Item_Color = "#F0E68C";
        public const string VolumeAnalysis_LastContract_Item_Color = "#87CEEB";
        public const string VolumeAnalysis_LastWeek_Item_Color = "#FF6347";
        public const string VolumeAnalysis_PreviousWeek_Item_Color = "#CD5C5C";
        public const string VolumeAnalysis_PreviousWeekDays_Item_Color = "#D2B48C";
        public const string VolumeAnalysis_PrevMonth_Item_Color = "#8A2BE2";
        public const string VolumeAnalysis_WeekBeforePrev_Item_Color = "#A0522D";
        public const string VolumeAnalysis_Yesterday_Item_Color = "#00BFFF";
    }
}
