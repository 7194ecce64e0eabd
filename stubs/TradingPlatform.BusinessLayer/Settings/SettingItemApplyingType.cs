// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What applying a changed setting costs the owner.</summary>
    public enum SettingItemApplyingType
    {
        Instant,
        Manual,
        Light,
        LightReload,
        Data,
        Chart,
    }
}
