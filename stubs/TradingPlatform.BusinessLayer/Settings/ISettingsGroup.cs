// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A group that settings are shown under in the settings screen.
    /// </summary>
    public interface ISettingsGroup
    {
    }
}
