// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Applies a relation to its dependent setting; true when the dependent's editor must be
    /// shown again.
    /// </summary>
    public delegate bool SettingItemRelationDelegate(SettingItemRelationParameters parameters);
}
