// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Names of settings that several objects share; each name is its own key.
    /// </summary>
    public static class SettingItemsNames
    {
        public const string Visible = nameof(Visible);
        public const string Width = nameof(Width);
        public const string FillColor = nameof(FillColor);
        public const string VolumeAnalysisField = nameof(VolumeAnalysisField);
        public const string VolumeProfileFilter = nameof(VolumeProfileFilter);
        public const string ShowTrueRange = nameof(ShowTrueRange);
    }
}
